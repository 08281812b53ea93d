/*
 * Handles power supply state events for a base station. Events missing either unit's state are
 * dropped. Otherwise the new states are compared with those stored on the station to decide
 * whether to send an error or per-unit warnings. Then the station's power supply data is updated
 * and saved, and the state change is published.
 */
using System.Threading;
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class PowerSupplyStateSseEventHandler : BaseStationSseEventHandler<PowerSupply>, IPowerSupplyStateSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _notificationSender;
    private readonly INotificationService _notificationService;

    public PowerSupplyStateSseEventHandler(
        ILogger<PowerSupplyStateSseEventHandler> logger,
        IDeviceApiHubRepository repository, 
        IDeviceEventsNotificationSender notificationSender, 
        INotificationService notificationService)
        : base(logger, repository)
    {
        _notificationSender = notificationSender;
        _notificationService = notificationService;
    }

    protected override async Task Handle(MessageReceivedEventArgs sseMessage, PowerSupply data, BaseStationDto baseStation)
    {
        // If either unit's state is null, the event is dropped: no notification, no save.
        if (!data.Psu1.HasValue || !data.Psu2.HasValue)
        {
            return;
        }

        // Notifications run before UpdatePowerSupply, because they compare the incoming states
        // with the ones still stored; the other order would find no change.
        await SendNotifications(data, baseStation);

        baseStation.UpdatePowerSupply(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);
        await _notificationSender.PsuStateChanged(baseStation.Id, data);
    }

    private async Task SendNotifications(
        PowerSupply powerSupply,
        BaseStationDto baseStation)
    {
        // The error is sent only when at least one unit changed and the new pair counts as lost,
        // so a repeated event with the same states sends nothing.
        if ((powerSupply.Psu1 != baseStation.Health.PowerSupply.Psu1 || powerSupply.Psu2 != baseStation.Health.PowerSupply.Psu2)
            && IsPsuLost(powerSupply))
        {
            await _notificationService.SendPowerSupplyUnitError(baseStation.DeviceName, CancellationToken.None);
        }

        // Each unit gets its own warning when it newly becomes Disconnected, numbered 1 or 2, and
        // this can be in addition to the error above.
        if (powerSupply.Psu1 != baseStation.Health.PowerSupply.Psu1 && IsPsuDisconnected(powerSupply.Psu1))
        {
            await _notificationService.SendPowerSupplyUnitWarning(baseStation.DeviceName, 1, CancellationToken.None);
        }

        if (powerSupply.Psu2 != baseStation.Health.PowerSupply.Psu2 && IsPsuDisconnected(powerSupply.Psu2))
        {
            await _notificationService.SendPowerSupplyUnitWarning(baseStation.DeviceName, 2, CancellationToken.None);
        }
    }

    /// <summary>
    /// True when one unit is Disconnected and the other is Running or Disconnected; for example,
    /// Psu1 Disconnected with Psu2 Running gives true, and both Disconnected also gives true.
    /// </summary>
    private static bool IsPsuLost(PowerSupply powerSupply)
        => (powerSupply.Psu1 == PowerSupplyState.Disconnected
            && powerSupply.Psu2 is PowerSupplyState.Running or PowerSupplyState.Disconnected)
           || (powerSupply.Psu2 == PowerSupplyState.Disconnected
               && powerSupply.Psu1 is PowerSupplyState.Running or PowerSupplyState.Disconnected);

    private static bool IsPsuDisconnected(PowerSupplyState? powerSupplyState)
        => powerSupplyState == PowerSupplyState.Disconnected;
}
