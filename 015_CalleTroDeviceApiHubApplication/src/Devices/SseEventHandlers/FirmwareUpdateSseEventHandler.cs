/*
 * Records firmware information from an SSE event on the base station, saves it and sends a
 * FirmwareUpdate notification with the station id and the payload. When no station is stored, it
 * still forwards the payload.
 */
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class FirmwareUpdateSseEventHandler : BaseStationSseEventHandler<FirmwareInfo>, IFirmwareUpdateSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    /// <inheritdoc />
    public FirmwareUpdateSseEventHandler(ILogger<FirmwareUpdateSseEventHandler> logger,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        IDeviceApiHubRepository repository) : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, FirmwareInfo data, BaseStationDto baseStation)
    {
        baseStation.UpdateFirmwareInfo(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.FirmwareUpdate(baseStation.Id, data);
    }

    /// <summary>
    /// Overrides the missing-station hook: the notification is sent with -1 in place of a station
    /// id and true is returned. The base class then logs only its information line, not the error.
    /// </summary>
    protected override async Task<bool> HandleMissingBaseStation(MessageReceivedEventArgs sseMessage, FirmwareInfo data)
    {
        await _deviceEventsNotificationSender.FirmwareUpdate(-1, data);
        return true;
    }
}
