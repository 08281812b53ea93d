/*
 * Copies the overall device state from a base station event onto its record, saves it and sends
 * the state change with the received data.
 */
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class OverallDeviceStateSseEventHandler : BaseStationSseEventHandler<OverallDeviceState>, IBaseStationStateSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public OverallDeviceStateSseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<OverallDeviceStateSseEventHandler> logger) 
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, OverallDeviceState data, BaseStationDto baseStation)
    {
        // The record is saved before the notification, so receivers of the event already find the
        // saved state.
        baseStation.UpdateBaseStationState(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.OverallDeviceStateChanged(baseStation, data);
    }
}
