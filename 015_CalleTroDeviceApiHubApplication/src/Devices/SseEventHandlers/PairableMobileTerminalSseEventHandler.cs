/*
 * Keeps a base station's list of mobile terminals that are available for pairing in step with its
 * events. Handle parses the resource id and sends remove events to HandleDeleteEvent and update
 * events to HandleUpdateEvent. The update branch deserializes a pairable device, adds or updates
 * it on the station, sends a created or changed event and saves the station. The delete branch
 * removes it, sends a removed event and saves. Unlike the mobile terminal handler, this one
 * refreshes no cache and does nothing on create events.
 */
using System;
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class PairableMobileTerminalSseEventHandler : BaseStationSseEventHandler, IPairableMobileTerminalSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    public PairableMobileTerminalSseEventHandler(
        IDeviceApiHubRepository repository, 
        ILogger<PairableMobileTerminalSseEventHandler> logger, 
        IDeviceEventsNotificationSender deviceEventsNotificationSender)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation)
    {
        // A non-integer resource id rejects both update and remove events, although only the
        // remove path uses the parsed id.
        if (!int.TryParse(sseMessage.Event.ResourceId, out var mobileTerminalUid))
        {
            _logger.LogError("[{Source}]; Invalid resource id: {ResourceId};", nameof(PairableMobileTerminalSseEventHandler), sseMessage.Event.ResourceId);
            return;
        }

        // Create events and any other type match no case and are ignored without logging.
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
        }
    }

    private async Task HandleUpdateEvent(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation)
    {
        if (sseMessage.Event.RawData is null)
        {
            _logger.LogError("[{Source}]; RawData is null;", nameof(PairableMobileTerminalSseEventHandler));
            return;
        }

        var pairableDto = System.Text.Json.JsonSerializer.Deserialize<PairableDeviceDto>(
                sseMessage.Event.RawData, Connector.DefaultJsonSettings.JsonDeserializerSettings());

        if (pairableDto is null)
        {
            _logger.LogError("[{Source}]; Deserialization error: {Message}", nameof(PairableMobileTerminalSseEventHandler), sseMessage.Event.RawData);
            // The throw makes a payload that deserialized to null fail the call after it is
            // logged.
            ArgumentNullException.ThrowIfNull(pairableDto);
        }

        // AddOrUpdatePairableMt reports whether the entry was new or already present, and that
        // result picks the created or changed notification.
        var (updatedPairable, operationType) = baseStation.AddOrUpdatePairableMt(pairableDto);

        switch (operationType)
        {
            case BaseStationDto.OperationType.Created:
            {
                await _deviceEventsNotificationSender.PairableMtCreated(
                    baseStation,
                    updatedPairable);
                break;
            }
            case BaseStationDto.OperationType.Updated:
            {
                await _deviceEventsNotificationSender.PairableMtChanged(
                    baseStation,
                    updatedPairable);
                break;
            }
            // Any other result is logged only as a warning; the station is still saved below.
            default:
            {
                _logger.LogWarning("[{Source}]; Unknown operation type: {OperationType}", nameof(PairableMobileTerminalSseEventHandler), operationType);
                break;
            }
        }

        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
    }

    private async Task HandleDeleteEvent(BaseStationDto baseStation, int resourceId)
    {
        // RemovePairableMt returns only the operation result, so the removed event is sent with
        // the parsed resource id.
        var operationType = baseStation.RemovePairableMt(resourceId);
        if (operationType != BaseStationDto.OperationType.Removed)
        {
            _logger.LogError("[{Source}]; Pairable MT with UID:{resourceId} was not deleted", nameof(PairableMobileTerminalSseEventHandler), resourceId);
            // A failed removal is logged and then thrown, so no removed event is sent and nothing
            // is saved.
            throw new InvalidOperationException($"Pairable MT with UID:{resourceId} was not deleted");
        }

        await _deviceEventsNotificationSender.PairableMtRemoved(baseStation, resourceId);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
    }
}
