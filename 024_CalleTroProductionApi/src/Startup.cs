/*
 * Sets up the production module's dependency injection: application services, a notifier that
 * pushes production events through the SignalR hub, auth services, a hosted service that runs once
 * at startup, and options bound from the AppSettings and DbSettings sections. The pipeline hook
 * adds no middleware.
 */
using CalleTro.BuildingBlocks.Api;
using CalleTro.Production.Application;
using CalleTro.Production.Api.Services;
using CalleTro.Production.Application.Hub;
using CalleTro.Production.Api.Hub;
using CalleTro.Production.Application.ExternalServices;
using CalleTro.Production.Application.Repositories;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CalleTro.Auth.Service;

namespace CalleTro.Production.Api;

public class Startup : IModuleStartup
{
    private readonly IConfiguration _configuration;

    public Startup(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public void ConfigureModuleServices(IServiceCollection services)
    {
        services.RegisterApplication();
        // Scoped, so each DI scope gets its own notifier, and each one sends through the shared
        // hub context.
        services.AddScoped<IProductionStateNotifier, ProductionStateNotifier>();
        services.AddOptions();
        services.ConfigureAuthServices(_configuration);
        // The hosted service runs when the host starts and resolves its scoped dependencies
        // itself.
        services.AddHostedService<StopRunningProductionsService>();

        // Binding is by section name, so a missing section leaves the options at their defaults.
        services.Configure<AppSettings>(_configuration.GetSection("AppSettings"));
        services.Configure<DbConnectionString>(_configuration.GetSection("DbSettings"));
    }

    public void ConfigureModule(IApplicationBuilder app, IWebHostEnvironment env)
    {
    }
}
