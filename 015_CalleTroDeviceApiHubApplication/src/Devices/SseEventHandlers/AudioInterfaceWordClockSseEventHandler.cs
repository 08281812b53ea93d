/*
 * Handles full word clock interface events with no filter: each one is merged into baseStation,
 * saved, and announced with AudioInterfaceWordClockChanged, the same event the word clock status
 * handler raises.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioInterfaceWordClockSseEventHandler : BaseStationSseEventHandler<AudioInterface>, IAudioInterfaceWordClockSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public AudioInterfaceWordClockSseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<AudioInterfaceWordClockSseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, AudioInterface data, BaseStationDto baseStation)
    {
        // There is no change check here, so repeated identical events still cause a save and a
        // notification. The save is awaited before the event is sent.
        baseStation.UpdateAudioInterfaceWordClock(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.AudioInterfaceWordClockChanged(baseStation);
    }
}
