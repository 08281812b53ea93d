using CalleTro.BuildingBlocks.Api;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.Matching;

/// <summary>
/// The matching part as a module: its controller takes the route prefix the host gives it.
/// </summary>
public class Startup : IModuleStartup
{
    public Startup(IConfiguration configuration)
    {
    }

    public void ConfigureModuleServices(IServiceCollection services)
    {
        services.RegisterMatching();
    }

    public void ConfigureModule(IApplicationBuilder app, IWebHostEnvironment env)
    {
    }
}
