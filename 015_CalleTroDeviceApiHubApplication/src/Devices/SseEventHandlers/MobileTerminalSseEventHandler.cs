/*
 * Applies mobile terminal create, update and remove events from a base station's event stream to
 * that station's stored record. Handle parses the event's resource id and picks a branch by event
 * type. The update and remove branches change the station's mobile terminal list, send device
 * notifications, save the station and refresh its audio channel cache. The create branch only asks
 * the mobile device notification service to send its on-create notifications; it does not change
 * or save the station.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;

using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers.Notifications;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class MobileTerminalSseEventHandler : BaseStationSseEventHandler, IMobileTerminalSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    private readonly IBaseStationCache _baseStationCache;
    private readonly IAudioLinkService _audioLinkService;
    private readonly IMobileDeviceNotificationsService _mobileDeviceNotificationsService;

    public MobileTerminalSseEventHandler(
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        ILogger<MobileTerminalSseEventHandler> logger, 
        IBaseStationCache baseStationCache, 
        IDeviceApiHubRepository repository, 
        IAudioLinkService audioLinkService, 
        IMobileDeviceNotificationsService mobileDeviceNotificationsService)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        _baseStationCache = baseStationCache;
        _audioLinkService = audioLinkService;
        _mobileDeviceNotificationsService = mobileDeviceNotificationsService;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation)
    {
        // The id is parsed before the event type is checked, so a non-integer id drops every event
        // type, including updates, which never use the parsed value.
        if (!int.TryParse(sseMessage.Event.ResourceId, out var mobileTerminalUid))
        {
            _logger.LogError("[{Source}]; Invalid_resource_id: {ResourceId};", nameof(MobileTerminalSseEventHandler), sseMessage.Event.ResourceId);
            return;
        }

        // Event types other than these three match no case and are ignored without logging.
        switch (sseMessage.Event)
        {
            case RemoveResourceServerSentEvent:
            {
                await HandleDeleteEvent(baseStation, mobileTerminalUid);
                break;
            }
            case UpdateServerSentEvent:
            {
                await HandleUpdateEvent(sseMessage, baseStation);
                break;
            }
            case CreateResourceServerSentEvent:
            {
                await HandleCreateEvent(baseStation);
                break;
            }
        }
    }

    /// <summary>
    /// The station is neither changed nor saved here; the terminal's data only reaches the record
    /// through a later update event.
    /// </summary>
    private async Task HandleCreateEvent(BaseStationDto baseStation)
        => await _mobileDeviceNotificationsService.SendOnCreateNotifications(baseStation);

    private async Task HandleUpdateEvent(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation)
    {
        // A missing payload is logged and skipped without throwing, so nothing is saved.
        if (sseMessage.Event.RawData is null)
        {
            _logger.LogError("[{Source}]; RawData_is_null;", nameof(MobileTerminalSseEventHandler));
            return;
        }

        var mobileTerminalDto = JsonSerializer.Deserialize<MobileTerminalDto>(sseMessage.Event.RawData, Connector.DefaultJsonSettings.JsonDeserializerSettings());
        if (mobileTerminalDto is null)
        {
            _logger.LogError("[{Source}]; Deserialization_Error: {Message}", nameof(MobileTerminalSseEventHandler), sseMessage.Event.RawData);
            // Throwing after the log makes a payload that deserialized to null fail the call
            // instead of continuing with a null terminal.
            ArgumentNullException.ThrowIfNull(mobileTerminalDto);
        }

        // This runs before AddOrUpdateMt, so the notification service sees the station's terminal
        // list as it was before this event.
        await _mobileDeviceNotificationsService.SendUpdateNotifications(baseStation, mobileTerminalDto);

        // AddOrUpdateMt reports whether the terminal was added or already present, and that result
        // picks which device event is sent.
        var (updatedMt, operationType) = baseStation.AddOrUpdateMt(mobileTerminalDto);

        switch (operationType)
        {
            case BaseStationDto.OperationType.Created:
            {
                await _deviceEventsNotificationSender.MobileTerminalsCreated(
                    baseStation,
                    updatedMt);
                break;
            }
            case BaseStationDto.OperationType.Updated:
            {
                await _deviceEventsNotificationSender.MobileTerminalsChanged(
                    baseStation,
                    updatedMt);
                break;
            }
            // Any other result is only logged; the station is still saved and the cache refreshed
            // below.
            default:
            {
                _logger.LogError("[{Source}]; Unknown_operation_type: {OperationType}", nameof(MobileTerminalSseEventHandler), operationType);
                break;
            }
        }

        // The cache refresh takes only the station id and runs after the save.
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _baseStationCache.UpdateAudioChannelCache(baseStation.Id);
    }

    private async Task HandleDeleteEvent(BaseStationDto baseStation, int resourceId)
    {
         // Audio links to the terminal are cleared while it is still in the station's list, before
         // it is removed.
         await _audioLinkService.UnsetAudioLinksFromMt(baseStation, resourceId);
         
        var (removedMobileTerminalDto, operationType) = baseStation.RemoveMobileTerminal(resourceId);
        // A result other than Removed aborts the call before any notification, save or cache
        // refresh.
        if (operationType != BaseStationDto.OperationType.Removed)
        {
            throw new InvalidOperationException($"Mobile terminal with UID:{resourceId} was not deleted");
        }

        // If no removed DTO comes back, -1 is sent as the terminal id; for example, a null DTO
        // gives MobileTerminalsDeleted(baseStation, -1).
        await _deviceEventsNotificationSender.MobileTerminalsDeleted(
            baseStation,
            removedMobileTerminalDto?.MobileTerminalId ?? -1);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _baseStationCache.UpdateAudioChannelCache(baseStation.Id);
    }
}
