/*
 * Handles full network audio interface events with no filter: each one is merged into baseStation,
 * saved, and announced with AudioInterfaceNetworkChanged, the same event the network clock handler
 * raises.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioInterfaceNetworkSseEventHandler : BaseStationSseEventHandler<AudioInterfaceNetwork>, IAudioInterfaceNetworkSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public AudioInterfaceNetworkSseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<AudioInterfaceNetworkSseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, AudioInterfaceNetwork data, BaseStationDto baseStation)
    {
        // There is no change check here, so repeated identical events still cause a save and a
        // notification. The save is awaited before the event is sent.
        baseStation.UpdateAudioInterfaceNetwork(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.AudioInterfaceNetworkChanged(baseStation);
    }
}
