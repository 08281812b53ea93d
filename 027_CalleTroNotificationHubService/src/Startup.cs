/*
 * Module startup. It registers the application-layer services through ApplicationRegistry and
 * registers the dispatcher as transient, so each resolution gets a new instance. ConfigureModule
 * adds nothing to the request pipeline.
 */
using CalleTro.NotificationHub.Service.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CalleTro.BuildingBlocks.Api;
using CalleTro.NotificationHub.Core;

namespace CalleTro.NotificationHub.Service;

public class Startup : IModuleStartup
{

    private readonly IConfiguration _configuration;

    public Startup(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public void ConfigureModuleServices(IServiceCollection services)
    {
        ApplicationRegistry.RegisterApplication(services, _configuration);
        services.AddTransient<INotificationHubDispatcher, NotificationHubDispatcher>();
    }


    public void ConfigureModule(IApplicationBuilder app, IWebHostEnvironment env)
    {
    }
}
