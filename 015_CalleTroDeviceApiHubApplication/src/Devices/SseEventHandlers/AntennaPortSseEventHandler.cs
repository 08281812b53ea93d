/*
 * Turns an antenna-port event into user notifications and a saved base station update. Handle logs
 * the stored ports, then SendNotifications compares the incoming port with the stored port of the
 * same Id in baseStation.AntennaPorts. Only after that is the incoming port merged, the station
 * saved and AntennaPortChanged raised. The comparisons read baseStation before
 * AddOrUpdateAntennaPort runs, so moving the merge earlier would make them compare against the new
 * data. The state rules send at most one notification per event, and the mismatch and interference
 * checks run only when no state rule matched.
 */
using CalleTro.DeviceApiHub.Application.Extensions;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class AntennaPortSseEventHandler : BaseStationSseEventHandler<AntennaPort>, IAntennaPortSseEventHandler
{
    private readonly IDeviceEventsNotificationSender _deviceEventsNotificationSender;
    private readonly INotificationService _notificationService;

    public AntennaPortSseEventHandler(
        ILogger<AntennaPortSseEventHandler> logger,
        IDeviceApiHubRepository repository,
        IDeviceEventsNotificationSender deviceEventsNotificationSender,
        INotificationService notificationService)
        : base(logger, repository)
    {
        _deviceEventsNotificationSender = deviceEventsNotificationSender;
        _notificationService = notificationService;
    }

    /// <summary>
    /// The notification task is awaited before the merge, so a notification that fails stops the
    /// event before the base station is saved.
    /// </summary>
    protected override async Task Handle(MessageReceivedEventArgs sseMessage, AntennaPort data, BaseStationDto baseStation)
    {
        _logger.LogDebug(
            "{Source} antenna ports from db: {Data};{ThreadId};{ThreadName}",
            nameof(AntennaPortSseEventHandler),
            JsonSerializer.Serialize(baseStation.AntennaPorts),
            Environment.CurrentManagedThreadId,
            Thread.CurrentThread.Name);

        await SendNotifications(data, baseStation);

        _logger.LogDebug("Updating base station data in db");
        // The port returned by AddOrUpdateAntennaPort, not the raw event data, is what the log
        // line and the AntennaPortChanged event receive.
        var updateAntennaPort = baseStation.AddOrUpdateAntennaPort(data);
        await _deviceApiHubRepository.UpdateBaseStation(baseStation);

        _logger.LogDebug(
            "Sending AntennaPortChanged, BaseStation name: {DeviceName}, AntennaPort: {AntennaPort}, State: {State}",
            baseStation.DeviceName,
            updateAntennaPort.Id.ValueString,
            updateAntennaPort.State);
        await _deviceEventsNotificationSender.AntennaPortChanged(baseStation, updateAntennaPort);
    }

    /// <summary>
    /// Applies the rules in order and returns the task of the first one that matches, so later
    /// rules are skipped. For example, a stored WaitingForDataSync port arriving as Error gets only
    /// AntennaUpdateError, not AntennaErrorState as well. A port with no stored copy counts as
    /// neither WaitingForDataSync nor Error.
    /// </summary>
    private Task SendNotifications(AntennaPort antennaPort, BaseStationDto baseStation)
    {
        var antennaPortFromDb = baseStation.AntennaPorts.Find(ap => ap.Id.Value == antennaPort.Id.Value);

        if (antennaPortFromDb != null &&
            antennaPortFromDb.State == AntennaPortState.WaitingForDataSync &&
            antennaPort.State == AntennaPortState.Error)
        {
            _logger.LogDebug(
                "Sending AntennaUpdateError, BaseStation name: {DeviceName}, AntennaPort: {AntennaPort}",
                baseStation.DeviceName,
                antennaPort.Id.ValueString);
            return _notificationService.SendAntennaUpdateError(
                baseStation.DeviceName,
                antennaPort.Id.ValueString,
                CancellationToken.None);
        }

        // Fires on the move into Error, including for a port with no stored copy. A port already
        // stored as Error sends nothing here, so repeated Error events do not notify again.
        if ((antennaPortFromDb == null || antennaPortFromDb.State != AntennaPortState.Error) &&
            antennaPort.State == AntennaPortState.Error)
        {
            _logger.LogDebug(
                "Sending AntennaErrorState, BaseStation name: {DeviceName}, AntennaPort: {AntennaPort}",
                baseStation.DeviceName,
                antennaPort.Id.ValueString);
            return _notificationService.SendAntennaErrorState(
                baseStation.DeviceName,
                antennaPort.Id.ValueString,
                CancellationToken.None);
        }

        var alertedBefore = antennaPortFromDb?.State == AntennaPortState.WaitingForDataSync;
        // The is-pattern binds tighter than &&, so this reads alertedBefore && (State is Connected
        // or Warning).
        if (alertedBefore && antennaPort.State is AntennaPortState.Connected or AntennaPortState.Warning)
        {
            _logger.LogDebug(
                "Sending AntennaUpdateSuccess, BaseStation name: {DeviceName}, AntennaPort: {AntennaPort}",
                baseStation.DeviceName,
                antennaPort.Id.ValueString);
            return _notificationService.SendAntennaUpdateSuccess(
                baseStation.DeviceName,
                antennaPort.Id.ValueString,
                CancellationToken.None);
        }

        // A stored port in any state but NotConnected or Unknown counts as connected, so Error to
        // NotConnected also lands here. The loss is an error when either the stored or the
        // incoming port has a set binding, and a warning otherwise.
        if (IsAntennaConnected(antennaPortFromDb) && antennaPort.State == AntennaPortState.NotConnected)
        {
            if (IsRfChannelConnectedToAntenna(antennaPortFromDb) || IsRfChannelConnectedToAntenna(antennaPort))
            {
                _logger.LogDebug(
                    "Sending AntennaLostError, BaseStation name: {DeviceName}, AntennaPort: {AntennaPort}",
                    baseStation.DeviceName,
                    antennaPort.Id.ValueString);
                return _notificationService.SendAntennaLostError(
                    baseStation.DeviceName,
                    antennaPort.Id.ValueString,
                    CancellationToken.None);
            }
            else
            {
                _logger.LogDebug(
                    "Sending AntennaLostWarning, BaseStation name: {DeviceName}, AntennaPort: {AntennaPort}",
                    baseStation.DeviceName,
                    antennaPort.Id.ValueString);
                return _notificationService.SendAntennaLostWarning(
                    baseStation.DeviceName,
                    antennaPort.Id.ValueString,
                    CancellationToken.None);
            }
        }

        // Reached only when no state rule returned. Both checks start their sends without awaiting
        // them, so the completed task returned here does not wait for those sends.
        CheckForAntennaMismatch(antennaPort, baseStation);
        CheckForAntennaInterference(antennaPort, baseStation);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Raises AntennaPortInterferenceChanged when the severity differs from the stored port's. A
    /// port with no stored copy is skipped, so its first interference value raises nothing.
    /// </summary>
    private void CheckForAntennaInterference(AntennaPort antennaPort, BaseStationDto baseStation)
    {
        var antennaPortFromDb = baseStation.AntennaPorts.Find(ap => ap.Id.Value == antennaPort.Id.Value);

        if (antennaPortFromDb == null)
        {
            return;
        }

        // A stored port whose Interference is null gives null on the right, so it counts as a
        // change unless the new severity is also null.
        if (antennaPort.Interference.Severity != antennaPortFromDb.Interference?.Severity)
        {
            _logger.LogDebug(
                "Sending AntennaPortInterferenceChanged, BaseStation name: {DeviceName}, AntennaPort: {AntennaPort}, Interference: {Interference}",
                baseStation.DeviceName,
                antennaPort.Id.ValueString,
                antennaPort.Interference);
            _ = _deviceEventsNotificationSender.AntennaPortInterferenceChanged(baseStation, antennaPort.Id, antennaPort.Interference.Severity);
        }
    }

    /// <summary>
    /// Notifies only on the move from no mismatched set binding to at least one. A binding counts
    /// only when Binding.IsSet is true and Mismatch is exactly true, so a null Mismatch counts as
    /// matched. With no stored port wasMismatched is false, so a new port that is already
    /// mismatched notifies. Both the user notification and the device event are sent, and neither
    /// is awaited.
    /// </summary>
    private void CheckForAntennaMismatch(AntennaPort newlyConnectedAntenna, BaseStationDto baseStation)
    {
        var oldAntenna = baseStation.AntennaPorts.Find(ap => ap.Id.Value == newlyConnectedAntenna.Id.Value);
        var wasMismatched = oldAntenna?.Bindings.Any(b => b.Binding.IsSet && b.Mismatch == true) ?? false;
        var isMismatched = newlyConnectedAntenna.Bindings.Any(b => b.Binding.IsSet && b.Mismatch == true);
        if (!wasMismatched && isMismatched)
        {
            _ = _notificationService.SendAntennaTypeMismatchError(
                baseStation.DeviceName,
                newlyConnectedAntenna.Id.ValueString,
                CancellationToken.None);
            _ = _deviceEventsNotificationSender.AntennaPortMismatched(baseStation, newlyConnectedAntenna);
        }
    }

    /// <summary>
    /// Null, NotConnected and Unknown mean not connected. Every other state, including Error and
    /// WaitingForDataSync, counts as connected.
    /// </summary>
    private static bool IsAntennaConnected(AntennaPort antennaPort)
    {
        if (antennaPort == null)
        {
            return false;
        }

        return antennaPort.State switch
        {
            AntennaPortState.NotConnected => false,
            AntennaPortState.Unknown => false,
            _ => true
        };
    }

    /// <summary>
    /// True when the port has any binding whose Binding is set; a null port gives false.
    /// </summary>
    private static bool IsRfChannelConnectedToAntenna(AntennaPort? antennaPort)
    {
        return antennaPort?.Bindings.Exists(x => x.Binding.IsSet) ?? false;
    }
}
