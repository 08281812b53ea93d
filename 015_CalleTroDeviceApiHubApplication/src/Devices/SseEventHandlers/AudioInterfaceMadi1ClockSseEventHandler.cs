/*
 * Handles MADI 1 clock status events. When SampleRateSupported differs from the stored MADI 1
 * clock status, the status is merged into baseStation, the station is saved and
 * AudioInterfaceMadi1Changed is raised.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioInterfaceMadi1ClockSseEventHandler : BaseStationSseEventHandler<AudioInterfaceClockStatus>, IAudioInterfaceMadi1ClockSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public AudioInterfaceMadi1ClockSseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<AudioInterfaceMadi1ClockSseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, AudioInterfaceClockStatus data, BaseStationDto baseStation)
    {
        // Only SampleRateSupported is compared, so an event that changes other clock fields but
        // keeps this value is dropped without a save or a notification. Example: stored true,
        // incoming true, so it returns.
        if (data.SampleRateSupported == baseStation.Madi1.ClockStatus.SampleRateSupported)
        {
            return;
        }

        baseStation.UpdateAudioInterfaceMadi1(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.AudioInterfaceMadi1Changed(baseStation);
    }
}
