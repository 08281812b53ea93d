/*
 * Applies a license entitlement SSE payload to the loaded base station, saves the station and
 * sends a LicenseChanged notification.
 */
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class LicenseEntitlementSseEventHandler : BaseStationSseEventHandler<LicenseEntitlementDto>, ILicenseEntitlementSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;

    /// <inheritdoc />
    public LicenseEntitlementSseEventHandler(ILogger<LicenseEntitlementSseEventHandler> logger,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        IDeviceApiHubRepository repository) : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, LicenseEntitlementDto data, BaseStationDto baseStation)
    {
        // The station DTO is updated before the save, so the stored record holds the new
        // entitlement.
        baseStation.UpdateLicense(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        // Unlike the audio, identification, pairing and site handlers, this notification carries
        // the station id and the incoming payload rather than the updated station.
        await _deviceEventsNotificationSender.LicenseChanged(baseStation.Id, data);
    }
}
