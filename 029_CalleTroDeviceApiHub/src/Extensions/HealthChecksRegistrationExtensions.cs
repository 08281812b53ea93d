using CalleTro.DeviceApiHub.BaseStation.HealthCheck;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace CalleTro.DeviceApiHub.Extensions;

/// <summary>
/// Extensions for registering device health checks.
/// </summary>
public static class HealthChecksRegistrationExtensions
{
    /// <summary>
    /// Registers the device health check and its publisher.
    /// </summary>
    /// <param name="serviceCollection">The <see cref="IServiceCollection"/> to add services to.</param>
    /// <param name="configuration">The application configuration.</param>
    public static void AddDeviceHealthChecks(this IServiceCollection serviceCollection, IConfiguration configuration)
    {
        serviceCollection.AddHealthChecks()
            .AddCheck<DevicesHealthCheck>("ConnectionChecker");

        var healthChecksConfig = configuration.GetSection(HealthChecksSettings.Section);
        var healthChecksSettings = healthChecksConfig.Get<HealthChecksSettings>();
        serviceCollection.Configure<HealthCheckPublisherOptions>(options =>
        {
            options.Delay = TimeSpan.FromSeconds(healthChecksSettings?.ConnectionCheckerDelay ?? 0);
            options.Period = TimeSpan.FromSeconds(healthChecksSettings?.ConnectionCheckerPeriod ?? 0);
        });

        serviceCollection.AddSingleton<IHealthCheckPublisher, DevicesHealthChecksPublisher>();
    }
}

/// <summary>
/// Represents the configuration settings for health checks.
/// </summary>
internal class HealthChecksSettings
{
    /// <summary>
    /// The configuration section name for Health Checks settings.
    /// </summary>
    public const string Section = "HealthChecksSettings";

    /// <summary>
    /// Gets or sets the delay for connection health checks.
    /// </summary>
    public int ConnectionCheckerDelay { get; set; }

    /// <summary>
    /// Gets or sets the period for connection health checks.
    /// </summary>
    public int ConnectionCheckerPeriod { get; set; }
}
