/*
 * Binds UsageMarkSettings from configuration and registers the services. The communication service
 * is transient while UsageMarkService is a singleton, so all communication service instances share
 * one per-device timer dictionary.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.DeviceApiHub.UsageMark.Services;
using CalleTro.DeviceApiHub.UsageMark.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.DeviceApiHub.UsageMark;

public static class UsageMarkRegistration
{
    public static void RegisterUsageMarkServices(this IServiceCollection services, IConfiguration configuration)
    {
        services.Configure<UsageMarkSettings>(configuration.GetSection(nameof(UsageMarkSettings)));

        services.AddTransient<IUsageMarkCommunicationService, UsageMarkCommunicationService>();
        services.AddSingleton<IUsageMarkService, UsageMarkService>();
    }
}
