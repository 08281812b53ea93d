/*
 * Copies the visual identification flag from a device-identification SSE payload onto the stored
 * base station, saves it and sends a DeviceIdentifying notification carrying the updated station.
 */
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class DeviceIdentifyingSseEventHandler : BaseStationSseEventHandler<DeviceIdentification>, IDeviceIdentifyingSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    /// <inheritdoc />
    public DeviceIdentifyingSseEventHandler(ILogger<DeviceIdentifyingSseEventHandler> logger,
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender) : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, DeviceIdentification data, BaseStationDto baseStation)
    {
        // Only Visual is taken from the payload, and it replaces the previous value whether it
        // turns identification on or off.
        baseStation.Identifying = data.Visual;
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.DeviceIdentifying(baseStation);
    }
}
