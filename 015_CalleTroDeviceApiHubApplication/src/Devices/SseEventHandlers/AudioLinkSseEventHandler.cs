/*
 * Applies audio link changes reported by a base station to the stored base station. Handle first
 * requires a numeric resource id, then chooses by event type. Removals delete the link, while
 * updates deserialize the raw JSON into an AudioLinkDto and add or replace it. Each change
 * notifies listeners, saves the station through the repository and refreshes the station's audio
 * channel cache, in that order.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;
using static CalleTro.DeviceApiHub.Contracts.Dtos.BaseStationDto;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AudioLinkSseEventHandler : BaseStationSseEventHandler, IAudioLinkSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    private readonly IBaseStationCache _baseStationCache;

    public AudioLinkSseEventHandler(IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<AudioLinkSseEventHandler> logger, IBaseStationCache baseStationCache,
        IDeviceApiHubRepository repository)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        _baseStationCache = baseStationCache;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation)
    {
        // The id is checked for every event, updates included. A non-numeric id is logged and the
        // event is dropped without any change.
        if (!int.TryParse(sseMessage.Event.ResourceId, out int resourceId))
        {
            _logger.LogError("[{Source}]; Invalid resource id: {ResourceId};", nameof(AudioLinkSseEventHandler),
                sseMessage.Event.ResourceId);
            return;
        }

        // Chosen by the runtime event type, and any other event type does nothing.
        switch (sseMessage.Event)
        {
            case RemoveResourceServerSentEvent:
                await HandleDeleteEvent(baseStation, resourceId);
                break;

            case UpdateServerSentEvent:
                await HandleUpdateEvent(sseMessage, baseStation);
                break;
        }
    }

    private async Task HandleUpdateEvent(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation)
    {
        // A missing payload is logged and ignored.
        if (sseMessage.Event.RawData == null)
        {
            _logger.LogError("[{Source}]; RawData is null: {Message};", nameof(AudioLinkSseEventHandler),
                sseMessage.Event.RawData);
            return;
        }

        AudioLinkDto? audioLink =
            JsonSerializer.Deserialize<AudioLinkDto>(sseMessage.Event.RawData,
                Connector.DefaultJsonSettings.JsonDeserializerSettings());

        // A payload that deserializes to null is logged and then thrown as ArgumentNullException,
        // so nothing is notified or saved.
        if (audioLink == null)
        {
            _logger.LogError("[{Source}]; Deserialization Error: {Message}", nameof(AudioLinkSseEventHandler),
                sseMessage.Event.RawData);
            ArgumentNullException.ThrowIfNull(audioLink, nameof(audioLink));
        }

        // Create or Update decides which notification goes out. Any other result is logged, but
        // the station is still saved and the cache refreshed.
        OperationType operationType = baseStation.AddOrUpdateAudioLink(audioLink);
        switch (operationType)
        {
            case OperationType.Create:
                await _deviceEventsNotificationSender.AudioLinkCreated(baseStation, audioLink);
                break;
            case OperationType.Update:
                await _deviceEventsNotificationSender.AudioLinkChanged(baseStation, audioLink);
                break;
            default:
                _logger.LogError("[{Source}]; Unknown operation type: {OperationType}",
                    nameof(AudioLinkSseEventHandler), operationType);
                break;
        }

        // Saving follows the notification, and the cache refresh, which takes only the station id,
        // comes last.
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _baseStationCache.UpdateAudioChannelCache(baseStation.Id);
    }

    private async Task HandleDeleteEvent(BaseStationDto baseStation, int resourceId)
    {
        // If the link could not be removed, the method throws before notifying or saving, so
        // storage and cache stay unchanged.
        OperationType operationType = baseStation.RemoveAudioLink(resourceId);
        if (operationType != OperationType.Delete)
        {
            throw new InvalidOperationException($"Audio Link with ID:{resourceId} was not deleted");
        }

        await _deviceEventsNotificationSender.AudioLinkDeleted(baseStation, resourceId);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _baseStationCache.UpdateAudioChannelCache(baseStation.Id);
    }
}
