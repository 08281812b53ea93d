/*
 * Registers a module. Its startup assembly becomes an MVC application part, and a startup instance
 * is created with the configuration and allowed to add its own services. A Module singleton then
 * records the route prefix and assemblies for ModuleRoutingConvention. The sub-controller variant
 * also scans loaded assemblies whose names start with a prefix and adds those that contain
 * BaseController subclasses.
 */
using System;
using System.Linq;
using System.Reflection;
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Api.Extensions;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.BuildingBlocks.Api.ModuleIntegration;

public static class ModuleServiceCollection
{
    /// <summary>
    /// TStartup needs a constructor accepting IConfiguration, because it is created through
    /// Activator.CreateInstance with the configuration as its only argument.
    /// </summary>
    public static IServiceCollection AddModule<TStartup>(this IServiceCollection services, IConfiguration configuration, string routePrefix) where TStartup : IModuleStartup
    {
        //Controllers
        services.AddControllers()
            .ConfigureApplicationPartManager(manager => { manager.ApplicationParts.Add(new AssemblyPart(typeof(TStartup).Assembly)); });
        //Configure module
        var startup = (TStartup)Activator.CreateInstance(typeof(TStartup), configuration);
        startup?.ConfigureModuleServices(services);
        services.AddSingleton(new Module(routePrefix, startup, null));
        return services;
    }

    public static IServiceCollection AddModuleWithSubControllers<TStartup>(this IServiceCollection services, IConfiguration configuration, string routePrefix, string assemblyPrefix) where TStartup : IModuleStartup
    {
        // Only assemblies already loaded into the AppDomain are seen. Grouping by assembly and
        // taking each Key yields every matching assembly once, so three controllers in one
        // assembly give one entry.
        var subAssemblies = AppDomain.CurrentDomain.GetAssemblies()
            .Where(x => x.GetName().Name?.StartsWith(assemblyPrefix) ?? false)
            .SelectMany(domainAssembly => domainAssembly.GetTypes())
            .Where(x => x.IsSubclassOf(typeof(BaseController))).GroupBy(x => x.Assembly)
            .Select(x => x.Key);

        //Controllers
        services.AddControllers().ConfigureApplicationPartManager(manager => { manager.ApplicationParts.Add(new AssemblyPart(typeof(TStartup).Assembly)); })
            .RegisterDevicesControllers(subAssemblies);

        //Configure module
        var startup = (TStartup)Activator.CreateInstance(typeof(TStartup), configuration);
        startup?.ConfigureModuleServices(services);

        // subAssemblies is a deferred query, so it is evaluated again here when the Module copies
        // it into its list.
        services.AddSingleton(new Module(routePrefix, startup, subAssemblies));
        return services;
    }
}
