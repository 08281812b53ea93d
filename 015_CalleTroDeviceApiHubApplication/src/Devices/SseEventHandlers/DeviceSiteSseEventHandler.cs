/*
 * Applies a device-site SSE payload to the loaded base station by copying its device name, then
 * saves the station and sends a DeviceSiteChanged notification with it.
 */
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class DeviceSiteSseEventHandler : BaseStationSseEventHandler<DeviceSiteDto>, IDeviceSiteSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    /// <inheritdoc />
    public DeviceSiteSseEventHandler(ILogger<DeviceSiteSseEventHandler> logger,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        IDeviceApiHubRepository repository) : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, DeviceSiteDto data, BaseStationDto baseStation)
    {
        // DeviceName is the only field taken from DeviceSiteDto, and the station is saved before
        // listeners are told of the change.
        baseStation.DeviceName = data.DeviceName;

        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.DeviceSiteChanged(baseStation);
        
    }
}
