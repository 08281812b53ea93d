/*
 * Adds each given assembly as an MVC application part so controllers defined there are discovered;
 * an empty sequence leaves the builder unchanged.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.BuildingBlocks.Api.Extensions;

public static class DeviceControllersExtensions
{
    public static IMvcBuilder RegisterDevicesControllers(this IMvcBuilder mvcBuilder, IEnumerable<Assembly> deviceControllersAssembly)
    {
        foreach (var assembly in deviceControllersAssembly)
            mvcBuilder.AddApplicationPart(assembly);

        return mvcBuilder;
    }
}
