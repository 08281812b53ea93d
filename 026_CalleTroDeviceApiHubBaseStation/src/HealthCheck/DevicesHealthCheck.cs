/*
 * Checks each live device connection by sending HTTP health probes through a proxy client, and
 * uses the results to suspend or revive the device's server-sent-event client. The provider
 * supplies the clients to probe. All probes start at once and are awaited together, and each
 * response then moves the overall status and the client's state. A failed response suspends a
 * connected client. A good response reconnects a suspended client directly, or it raises a
 * notifier event when that client does not reconnect automatically. Completed responses are
 * disposed afterwards in every case.
 */
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.BaseStation.HealthCheck;

public class DevicesHealthCheck : IHealthCheck
{
    private readonly IHealthCheckProvider _healthCheckProvider;
    private readonly IHttpProxyClient _httpProxyClient;
    private readonly ILogger<DevicesHealthCheck> _logger;
    private readonly ISscv2Notifier _sscv2Notifier;

    public DevicesHealthCheck(
        IHealthCheckProvider healthCheckProvider,
        IHttpProxyClient httpProxyClient,
        ILogger<DevicesHealthCheck> logger,
        ISscv2Notifier sscv2Notifier)
    {
        _healthCheckProvider = healthCheckProvider;
        _httpProxyClient = httpProxyClient;
        _logger = logger;
        _sscv2Notifier = sscv2Notifier;
    }

    public async Task<HealthCheckResult> CheckHealthAsync(
        HealthCheckContext context,
        CancellationToken cancellationToken = default)
    {
        var clients = _healthCheckProvider.GetClientsForHealthCheck();

        // An empty client list reports Degraded rather than Healthy or Unhealthy.
        if (clients.Count == 0) return new HealthCheckResult(HealthStatus.Degraded);

        // Every probe is started here before any await, so the probes run concurrently; each
        // client pair is the key for its own probe task.
        var connectionsToCheck =
            clients.ToDictionary(client => client, client => _httpProxyClient.HealthCheck(client.Key, cancellationToken));
        try
        {
            var healthStatus = HealthStatus.Healthy;
            // If any probe throws, WhenAll rethrows and the catch reports the whole check as
            // Unhealthy without per-device handling.
            await Task.WhenAll(connectionsToCheck.Values);

            // The status is folded over all devices and can only fall from Healthy to Unhealthy.
            // With three devices where the second fails, the result is Unhealthy, yet the third is
            // still handled and may be reconnected.
            foreach (var deviceHealth in connectionsToCheck)
                healthStatus = await CheckDeviceConnection(healthStatus, deviceHealth);

            return new HealthCheckResult(healthStatus);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return new HealthCheckResult(HealthStatus.Unhealthy);
        }
        finally
        {
            // Only successfully completed tasks have a response to dispose, and faulted or
            // cancelled probes are skipped.
            foreach (var response in connectionsToCheck.Values)
                if (response.IsCompletedSuccessfully)
                    response.Result?.Dispose();
        }
    }

    /// <summary>
    /// Returns the incoming status on success and Unhealthy on failure, so it never raises the
    /// status back to Healthy.
    /// </summary>
    private async Task<HealthStatus> CheckDeviceConnection(
        HealthStatus healthStatus,
        KeyValuePair<KeyValuePair<string, ISseClient>, Task<HttpResponseMessage>> deviceHealth)
    {
        var deviceIp = deviceHealth.Key.Value.Identifier.DeviceIp;
        var newHealthStatus = healthStatus;

        // Reading Result does not block, because WhenAll has already completed every task.
        if (!deviceHealth.Value.Result.IsSuccessStatusCode)
        {
            newHealthStatus = HandleBadResponse(deviceHealth, deviceIp);
        }
        else
        {
            await HandleSuccessResponse(deviceHealth, deviceIp);
        }

        return newHealthStatus;
    }

    private HealthStatus HandleBadResponse(
        KeyValuePair<KeyValuePair<string, ISseClient>, Task<HttpResponseMessage>> deviceHealth,
        string deviceIp)
    {
        // Only Connected or Ready clients are suspended, and a client already suspended is left
        // alone but still counts as Unhealthy.
        if (deviceHealth.Key.Value?.CurrentState is SseClientState.Connected or SseClientState.Ready)
        {
            _logger.LogWarning("Communication with device {Ip} is unhealthy. Suspending...", deviceIp);
            deviceHealth.Key.Value?.Suspend();
        }

        return HealthStatus.Unhealthy;
    }

    private async Task HandleSuccessResponse(
        KeyValuePair<KeyValuePair<string, ISseClient>, Task<HttpResponseMessage>> deviceHealth,
        string deviceIp)
    {
        // Only clients waiting in a suspended, holding or reconnection-needed state are acted on,
        // and healthy active clients are left as they are.
        if (deviceHealth.Key.Value?.CurrentState is SseClientState.Suspended or SseClientState.ReconnectionNeeded
            or SseClientState.Holding)
        {
            _logger.LogWarning("Communication with {Ip} seems to be healthy. Reconnecting...", deviceIp);

            // A client without automatic reconnect is not reconnected here; instead, an event
            // announces the device's IP as available.
            if (deviceHealth.Key.Value?.AutomaticReconnect == false)
            {
                await _sscv2Notifier.DeviceAvailableForReconnection(new DeviceAvailableToReconnect(deviceIp));
            }
            else
            {
                deviceHealth.Key.Value?.Reconnect(true);
            }
        }
    }
}
