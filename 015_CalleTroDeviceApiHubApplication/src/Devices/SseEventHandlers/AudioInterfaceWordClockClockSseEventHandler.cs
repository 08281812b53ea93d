/*
 * Handles word clock interface clock status events. When SampleRateSupported differs from the
 * stored word clock status, the status is merged into baseStation, the station is saved and
 * AudioInterfaceWordClockChanged is raised.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioInterfaceWordClockClockSseEventHandler : BaseStationSseEventHandler<AudioInterfaceClockStatus>, IAudioInterfaceWordClockClockSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public AudioInterfaceWordClockClockSseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<AudioInterfaceWordClockClockSseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, AudioInterfaceClockStatus data, BaseStationDto baseStation)
    {
        // Only SampleRateSupported is compared, so an event that changes other clock fields but
        // keeps this value is dropped without a save or a notification. Example: stored false,
        // incoming false, so it returns.
        if (data.SampleRateSupported == baseStation.WordClock.ClockStatus.SampleRateSupported)
        {
            return;
        }

        baseStation.UpdateAudioInterfaceWordClock(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.AudioInterfaceWordClockChanged(baseStation);
    }
}
