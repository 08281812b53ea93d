/*
 * Forwards a pending action reported by a base station to device event listeners, keyed by the
 * station id. It neither changes nor saves the station.
 */
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class PendingActionSseEventHandler : BaseStationSseEventHandler<PendingActionDto>, IPendingActionSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public PendingActionSseEventHandler(
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<PendingActionSseEventHandler> logger, 
        IDeviceApiHubRepository repository)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, PendingActionDto data, BaseStationDto baseStation)
    {
        _logger.LogDebug("pending action: {PendingAction}", data);
        // Only the station id goes with the data, not the station record.
        await _deviceEventsNotificationSender.PendingActionChanged(baseStation.Id, data);
    }
}
