/*
 * Handles full MADI 1 interface events with no filter: each one is merged into baseStation, saved,
 * and announced with AudioInterfaceMadi1Changed, the same event the MADI 1 clock handler raises.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioInterfaceMadi1SseEventHandler : BaseStationSseEventHandler<MadiAudioInterface>, IAudioInterfaceMadi1SseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public AudioInterfaceMadi1SseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<AudioInterfaceMadi1SseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, MadiAudioInterface data, BaseStationDto baseStation)
    {
        // Unlike the clock handler there is no change check, so repeated identical events still
        // cause a save and a notification. The save is awaited before the event is sent.
        baseStation.UpdateAudioInterfaceMadi1(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.AudioInterfaceMadi1Changed(baseStation);
    }
}
