using CalleTro.DeviceApiHub.Hubs;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.DeviceApiHub.Extensions;

/// <summary>
/// Extensions for registering core services.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the websocket notifiers.
    /// </summary>
    /// <param name="services">The <see cref="IServiceCollection"/> to add services to.</param>
    public static IServiceCollection RegisterDeviceApiWebSocketHandler(this IServiceCollection services)
    {
        services.AddTransient<IDeviceApiNotifier, DeviceApiNotifier>();
        services.AddTransient<ISscv2Notifier, Sscv2Notifier>();

        return services;
    }
}
