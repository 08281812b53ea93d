/*
 * Extension method that registers the production-state service as one application-wide instance
 * and binds the simulator switch from the configuration section named by
 * DeviceSimulatorSettings.Section.
 */
using Microsoft.Extensions.Configuration;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Settings;
using CalleTro.DeviceApiHub.Shared.State;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.DeviceApiHub.Shared;

public static class SharedRegistry
{
    public static void RegisterShared(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton<IProductionContextService, ProductionContextService>();
        services.Configure<DeviceSimulatorSettings>(configuration.GetSection(DeviceSimulatorSettings.Section));
    }
}
