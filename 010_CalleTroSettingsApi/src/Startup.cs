/*
 * Module startup that registers the settings module's services: the application layer, an HTTP
 * client configured from the injected IConfiguration, data access, and a scoped
 * SettingsHubDispatcher behind ISettingsHubDispatcher. ConfigureModule adds no middleware, and the
 * hub route is mapped by MapSettingsHub rather than here.
 */
using CalleTro.Settings.Api.Extensions;
using CalleTro.Settings.Application;
using CalleTro.Settings.DataAccess;
using Microsoft.AspNetCore.Builder;
using CalleTro.Settings.Api.Hub;
using CalleTro.BuildingBlocks.Api;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CalleTro.Settings.Application.Interfaces;
namespace CalleTro.Settings.Api;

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
        services.RegisterHttpClient(_configuration);
        services.RegisterDataAccess();
        // Scoped, so each request scope gets its own dispatcher instance.
        services.AddScoped<ISettingsHubDispatcher, SettingsHubDispatcher>();
    }

    public void ConfigureModule(IApplicationBuilder app, IWebHostEnvironment env)
    {
    }
}
