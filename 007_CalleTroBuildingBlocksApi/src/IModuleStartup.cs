/*
 * Contract a module implements: one method registers its services in the container, the other
 * configures its request pipeline.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.BuildingBlocks.Api;

public interface IModuleStartup
{
    void ConfigureModuleServices(IServiceCollection services);

    void ConfigureModule(IApplicationBuilder app, IWebHostEnvironment env);
}
