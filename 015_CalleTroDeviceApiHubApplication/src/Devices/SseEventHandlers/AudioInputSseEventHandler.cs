/*
 * Applies an audio input event to its base station. The input is merged into baseStation, the
 * station is saved, the audio channel cache for that station Id is refreshed and AudioInputChanged
 * is raised. Each step is awaited in turn, so a failure in one stops the steps after it.
 */
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioInputSseEventHandler : BaseStationSseEventHandler<AudioInputDto>, IAudioInputSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    private readonly IBaseStationCache _baseStationCache;

    public AudioInputSseEventHandler(
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        IBaseStationCache baseStationCache,
        ILogger<AudioInputSseEventHandler> logger)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        _baseStationCache = baseStationCache;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, AudioInputDto data, BaseStationDto baseStation)
    {
        _logger.LogDebug(
            "{Source} audio inputs from db: {Data};{ThreadId};{ThreadName}",
            nameof(AudioInputSseEventHandler),
            JsonSerializer.Serialize(baseStation.AudioInputs),
            Environment.CurrentManagedThreadId,
            Thread.CurrentThread.Name);

        // The handler makes no change check, so each event saves the station and raises
        // AudioInputChanged even when nothing differs.
        baseStation.UpdateAudioInput(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        // Refreshed only after the save has completed, keyed by the station Id.
        await _baseStationCache.UpdateAudioChannelCache(baseStation.Id);
        await _deviceEventsNotificationSender.AudioInputChanged(baseStation);
    }
}
