/*
 * Handles MADI 2 clock status events. When SampleRateSupported differs from the stored MADI 2
 * clock status, the status is merged into baseStation, the station is saved and
 * AudioInterfaceMadi2Changed is raised.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioInterfaceMadi2ClockSseEventHandler : BaseStationSseEventHandler<AudioInterfaceClockStatus>, IAudioInterfaceMadi2ClockSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public AudioInterfaceMadi2ClockSseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<AudioInterfaceMadi2ClockSseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, AudioInterfaceClockStatus data, BaseStationDto baseStation)
    {
        // Only SampleRateSupported is compared, so an event that changes other clock fields but
        // keeps this value is dropped without a save or a notification. Example: stored false,
        // incoming false, so it returns.
        if (data.SampleRateSupported == baseStation.Madi2.ClockStatus.SampleRateSupported)
        {
            return;
        }

        baseStation.UpdateAudioInterfaceMadi2(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.AudioInterfaceMadi2Changed(baseStation);
    }
}
