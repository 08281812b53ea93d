/*
 * Stores the mobile terminal firmware update state reported by a base station on its record, saves
 * the record and then announces the change.
 */
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class MtFirmwareUpdateSseEventHandler : BaseStationSseEventHandler<MobileTerminalFirmwareUpdate>, IMtFirmwareUpdateSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public MtFirmwareUpdateSseEventHandler(
        ILogger<MtFirmwareUpdateSseEventHandler> logger,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        IDeviceApiHubRepository repository)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, MobileTerminalFirmwareUpdate data, BaseStationDto baseStation)
    {
        // Only the state value is copied; the station is saved before the notification goes out.
        baseStation.MtFirmwareUpdateState = data.State;
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.MtFirmwareUpdate(baseStation);
    }
}
