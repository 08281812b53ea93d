/*
 * Forwards device API events to every client connected to DeviceApiEventHub, using an injected hub
 * context so that code outside a hub can push messages. Each method passes its payload to the
 * matching client method on Clients.All and returns that send's task without awaiting it, so the
 * caller decides whether to wait for the send.
 */
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.AspNetCore.SignalR;

namespace CalleTro.DeviceApiHub.Hubs;

/// <summary>
/// Notifier class for handling device API monitoring events.
/// </summary>
public class DeviceApiNotifier : IDeviceApiNotifier
{
    /// <summary>
    /// This is a strongly typed hub context, so client calls go through IDeviceApiEventHub methods
    /// instead of string method names.
    /// </summary>
    private readonly IHubContext<DeviceApiEventHub, IDeviceApiEventHub> _hubContext;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceApiNotifier"/> class.
    /// </summary>
    /// <param name="hubContext">The SignalR hub context.</param>
    public DeviceApiNotifier(IHubContext<DeviceApiEventHub, IDeviceApiEventHub> hubContext)
    {
        _hubContext = hubContext;
    }

    public Task DevicePropertyChangedEvent(DpcBaseStationDto propertyChangedResult,
        CancellationToken cancellationToken = default)
    {
        return _hubContext.Clients.All.DevicePropertyChanged(propertyChangedResult);
    }

    public Task FrequencyScanLiveDataEvent(FrequencyScanLiveDataResult frequencyScanLiveDataResult,
        CancellationToken cancellationToken = default)
    {
        return _hubContext.Clients.All.FrequencyScanLiveData(frequencyScanLiveDataResult);
    }

    public Task FrequencyScanSettingsEvent(FrequencyScanConfigResult frequencyScanConfigResult,
        CancellationToken cancellationToken = default)
    {
        return _hubContext.Clients.All.FrequencyScanSettings(frequencyScanConfigResult);
    }
}
