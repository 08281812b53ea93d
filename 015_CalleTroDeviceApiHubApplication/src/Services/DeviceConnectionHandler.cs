/*
 * Reacts to base station connections opening and closing by updating the device's production
 * state, saving the base station record, publishing notifications and pushing a device-property
 * change. Once a device is online, only the "Main" connection drives its online and offline
 * transitions. When a "FirmwareUpdateConnection" closes, a lost firmware update status is reported
 * and nothing else happens. The opened path clears the connection-lost flag that the closed path
 * consults. Both handlers log and swallow every exception, so the remaining steps are skipped and
 * callers never see the failure.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2.ServerSentEvents.Events;
using Microsoft.Extensions.Logging;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Application.Services;

public class DeviceConnectionHandler : IDeviceConnectionHandler
{
    /// <summary>
    /// Structured log template: the first argument fills {Source} and the second fills {Id}.
    /// </summary>
    private const string MissingBaseStationInDb = "{Source}: Base station with {Id} could not be found in db";
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IProductionContextService _productionContextService;
    private readonly IConnectionLostChecker _connectionLostChecker;
    private readonly INotificationService _notificationService;
    private readonly IDeviceApiNotifier _deviceApiNotifier;
    private readonly ILogger<DeviceConnectionHandler> _logger;
    private readonly ISscv2Notifier _sscv2Notifier;

    public DeviceConnectionHandler(IDeviceApiHubRepository deviceApiHubRepository,
        INotificationService notificationService, IDeviceApiNotifier deviceApiNotifier,
        IProductionContextService productionContextService, IConnectionLostChecker connectionLostChecker,
        ILogger<DeviceConnectionHandler> logger, ISscv2Notifier sscv2Notifier)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
        _productionContextService = productionContextService;
        _connectionLostChecker = connectionLostChecker;
        _notificationService = notificationService;
        _deviceApiNotifier = deviceApiNotifier;
        _logger = logger;
        _sscv2Notifier = sscv2Notifier;
    }
    public async Task DeviceConnectionOpenedEvent(ConnectionOpenedEventArgs connectionOpenedEventArgs)
    {
        try
        {
            var deviceState = await _productionContextService.GetDeviceState(connectionOpenedEventArgs.BaseStationId);
            // If the device is already online, only the main connection updates the base station state
            if (deviceState == DeviceStateInProduction.Online && !IsConnectionMain(connectionOpenedEventArgs.ConnectionName))
            {
                return;
            }

            // A null result means no record exists for the id. The handler then logs and returns,
            // and production state stays unchanged because ChangeDeviceToOnline only runs after
            // this check.
            var baseStationDto = await _deviceApiHubRepository.GetBaseStation(connectionOpenedEventArgs.BaseStationId);

            if (baseStationDto == null)
            {
                _logger.LogError(MissingBaseStationInDb, "SseMessageProcessor", connectionOpenedEventArgs.BaseStationId);
                return;
            }

            await _productionContextService.ChangeDeviceToOnline(baseStationDto.Id);

            await _deviceApiHubRepository.UpdateBaseStation(baseStationDto);
            await _notificationService.SendDeviceConnectionEstablished(connectionOpenedEventArgs.IpAddress);

            // Only the mandatory properties and the Online state are sent here. The close path
            // also attaches mobile terminals and antenna ports.
            var dpcDto = DpcBaseStationDto.DeviceWithMandatoryProperties(baseStationDto, DeviceStateInProduction.Online);

            await _deviceApiNotifier.DevicePropertyChangedEvent(dpcDto);

            // Reset flags for detecting if the unit is disconnected after DeviceLost
            _connectionLostChecker.ResetConnectionLostSent(baseStationDto.Id);
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.Message);
        }
    }

    public async Task DeviceConnectionCloseEvent(ConnectionClosedEventArgs connectionClosedEventArgs)
    {
        try
        {
            // Exact, case-sensitive comparison. This is the name
            // MismatchFirmwareUpdateConnectionService gives its temporary connection, which uses
            // base station id -1, so the handler returns before any database lookup.
            if (connectionClosedEventArgs.ConnectionName == "FirmwareUpdateConnection")
            {
                await _sscv2Notifier.FirmwareUpdateStateChanged(new FirmwareUpdateStateChangedMessage()
                    { BaseStationId =  connectionClosedEventArgs.BaseStationId, LastStatus = "ConnectionLost"});
                    return;
            }

            // When any other named connection closes, such as a secondary one, the device state is
            // left as it is.
            if (!IsConnectionMain(connectionClosedEventArgs.ConnectionName))
            {
                return;
            }

            var baseStationDto = await _deviceApiHubRepository.GetBaseStation(connectionClosedEventArgs.BaseStationId);

            if (baseStationDto == null)
            {
                _logger.LogError(MissingBaseStationInDb, "SseMessageProcessor",connectionClosedEventArgs.BaseStationId);
                return;
            }

            // The DTO is switched to offline before it is saved, so the stored record and the
            // pushed property change both show the disconnect.
            baseStationDto.SetToOfflineState();
            await _productionContextService.ChangeDeviceToOffline(baseStationDto.Id);

            await _deviceApiHubRepository.UpdateBaseStation(baseStationDto);

            //There can only be one SendDeviceIsDisconnected[Info|Warning|Error] notification per device
            if (!_connectionLostChecker.IsConnectionLostSent(baseStationDto.Id, baseStationDto.Health.PowerSupply))
            {
                // For the same id, the opened handler calls ResetConnectionLostSent when the
                // device connects again.
                await _notificationService.SendDeviceIsDisconnected(connectionClosedEventArgs.IpAddress);
            }

            var dpcDto = DpcBaseStationDto.DeviceWithMandatoryProperties(baseStationDto, DeviceStateInProduction.Offline);

            dpcDto.MobileTerminals =
                baseStationDto.MobileTerminals.ConvertAll(x => x.ToDpcDto());
            dpcDto.AntennaPorts = baseStationDto.AntennaPorts.ConvertAll(x => x.MapToDto());

            await _deviceApiNotifier.DevicePropertyChangedEvent(dpcDto);
        }
        catch (Exception e)
        {
            // The exception is logged with its message and then swallowed, so a failed repository
            // or notifier call silently ends handling for this event.
            _logger.LogError(e, e.Message);
        }
    }

    /// <summary>
    /// Case-sensitive ordinal equality. A null name or any other name, including
    /// "FirmwareUpdateConnection", yields false.
    /// </summary>
    private static bool IsConnectionMain(string connectionName)
    {
        return connectionName == "Main";
    }
}
