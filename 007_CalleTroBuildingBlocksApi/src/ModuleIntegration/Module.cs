/*
 * Groups a module's route prefix, its startup object and the assemblies that belong to it. The
 * startup type's own assembly is always first, followed by any sub-assemblies, and a null startup
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CalleTro.BuildingBlocks.Api.ModuleIntegration;

public class Module
{
    public string RoutePrefix { get; }
    public IModuleStartup Startup { get; }
    public List<Assembly> Assembly { get; }

    public Module(string routePrefix, IModuleStartup startup, IEnumerable<Assembly> subAssemblies)
    {
        RoutePrefix = routePrefix;
        Startup = startup ?? throw new ArgumentNullException(nameof(startup));
        Assembly = new List<Assembly>();
        Assembly.Add(Startup.GetType().Assembly);
        if (subAssemblies != null)
            Assembly.AddRange(subAssemblies);
    }
}
