using CalleTro.BuildingBlocks.Api;
using CalleTro.DeviceApiHub.Application;
using CalleTro.DeviceApiHub.DataAccess;
using CalleTro.DeviceApiHub.Extensions;
using CalleTro.DeviceApiHub.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.DeviceApiHub;

/// <summary>
/// Represents the startup configuration for the Device API Hub module.
/// </summary>
public class Startup : IModuleStartup
{
    private IConfiguration _configuration;

    /// <summary>
    /// Initializes a new instance of the <see cref="Startup"/> class.
    /// </summary>
    /// <param name="configuration">The application configuration.</param>
    public Startup(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// Configures the services required by the Device API Hub module.
    /// </summary>
    /// <param name="services">The service collection to configure.</param>
    public void ConfigureModuleServices(IServiceCollection services)
    {
        services.RegisterDeviceApiWebSocketHandler();
        ApplicationRegistry.RegisterApplication(services, _configuration);
        DataAccessRegistry.RegisterDataAccess(services, _configuration);
        services.AddHostedService<SseMessageEventHandler>();
        services.AddDeviceHealthChecks(_configuration);
    }

    /// <summary>
    /// Configures the request pipeline for the Device API Hub module.
    /// </summary>
    /// <param name="app">The application builder.</param>
    /// <param name="env">The web host environment.</param>
    public void ConfigureModule(IApplicationBuilder app, IWebHostEnvironment env)
    {
    }
}
