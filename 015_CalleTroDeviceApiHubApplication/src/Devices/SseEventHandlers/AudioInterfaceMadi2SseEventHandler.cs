/*
 * Handles full MADI 2 interface events with no filter: each one is merged into baseStation, saved,
 * and announced with AudioInterfaceMadi2Changed, the same event the MADI 2 clock handler raises.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioInterfaceMadi2SseEventHandler : BaseStationSseEventHandler<MadiAudioInterface>, IAudioInterfaceMadi2SseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public AudioInterfaceMadi2SseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<AudioInterfaceMadi2SseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, MadiAudioInterface data, BaseStationDto baseStation)
    {
        // There is no change check here, so repeated identical events still cause a save and a
        // notification. The save is awaited before the event is sent.
        baseStation.UpdateAudioInterfaceMadi2(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.AudioInterfaceMadi2Changed(baseStation);
    }
}
