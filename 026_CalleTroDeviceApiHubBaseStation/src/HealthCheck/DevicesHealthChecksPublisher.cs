/*
 * Accepts each health report the host publishes and returns at once without reading it.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace CalleTro.DeviceApiHub.BaseStation.HealthCheck;

public class DevicesHealthChecksPublisher : IHealthCheckPublisher
{
    public Task PublishAsync(HealthReport report, CancellationToken cancellationToken)
    {
        // Already completed, so nothing is awaited.
        return Task.CompletedTask;
    }
}
