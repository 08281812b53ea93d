/*
 * Reacts to an audio-output SSE event for a base station that the inherited base class has already
 * loaded. The payload is applied to the station DTO, the station is saved, the audio channel cache
 * entry for its id is refreshed, and listeners are notified.
 */
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioOutputSseEventHandler : BaseStationSseEventHandler<AudioOutputDto>, IAudioOutputSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    private readonly IBaseStationCache _baseStationCache;

    /// <inheritdoc />
    public AudioOutputSseEventHandler(ILogger<AudioOutputSseEventHandler> logger,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        IDeviceApiHubRepository repository,
        IBaseStationCache baseStationCache) : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        _baseStationCache = baseStationCache;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, AudioOutputDto data, BaseStationDto baseStation)
    {
        // The DTO is changed in memory first, so both the saved station and the station passed to
        // AudioOutputChanged carry the new audio output.
        baseStation.UpdateAudioOutput(data);

        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _baseStationCache.UpdateAudioChannelCache(baseStation.Id);
        await _deviceEventsNotificationSender.AudioOutputChanged(baseStation);
    }
}
