/*
 * Keeps a base station's pairing state in step with SSE events. An update event carries JSON with
 * the pairing flag and progress, and a remove-resource event switches pairing off; either way the
 * station is saved and a DevicePairing notification is sent. It derives from the non-generic base,
 * so the raw JSON is parsed here, and a JsonException from a malformed payload ends as a false
 * result from the base.
 */
using System.Text.Json;
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class DevicePairingSseEventHandler : BaseStationSseEventHandler, IDevicePairingSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    /// <inheritdoc />
    public DevicePairingSseEventHandler(ILogger<DevicePairingSseEventHandler> logger,
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender) : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation)
    {
        // Switch on the runtime event type. An event of any other type changes no field but still
        // reaches the save and notification below.
        switch (sseMessage.Event)
        {
            case UpdateServerSentEvent:
                // This check and the null-result check below both return before saving or
                // notifying, so the stored pairing state stays as it was.
                if (sseMessage.Event.RawData == null)
                {
                    _logger.LogError("{Source}: RawData is null {Message}", "DevicePairingSseEventHandler",
                        sseMessage.Event.RawData);
                   return;
                }
                var pairingEnableDto = JsonSerializer.Deserialize<PairingEnable>(
                    sseMessage.Event.RawData,
                    Connector.DefaultJsonSettings.JsonDeserializerSettings());
                if (pairingEnableDto == null)
                {
                    _logger.LogError("{Source}: Mapping to BaseStationDto resulted in null {Message}", "DevicePairingSseEventHandler",
                        sseMessage.Event.RawData);
                   return;
                }
                baseStation.PairingEnabled = pairingEnableDto.Enable;
                baseStation.PairingProgress = pairingEnableDto.Progress;
                break;
            case RemoveResourceServerSentEvent:
                // Progress is cleared along with the flag so a removed resource leaves no stale
                // progress value.
                baseStation.PairingEnabled = false;
                baseStation.PairingProgress = null;
                break;
        }

        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _deviceEventsNotificationSender.DevicePairing(baseStation);
    }
}
