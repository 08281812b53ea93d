/*
 * Opens and closes device connections for the base stations of a production and keeps stored
 * device state and client notifications in step. OpenConnections looks up the production's offline
 * base stations and opens their SSE connections concurrently, logging any failures. It then saves
 * each station and sends a property-changed notification that carries its production state.
 * CloseConnections first unsets usage marks and closes connections for the production's base
 * stations. It then marks the online ones offline in the repository and in the production context,
 * and sends a notification for each. Both methods start repository, context and notification tasks
 * inside a loop and await them group by group afterwards.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.BaseStation.Managers;

public class DeviceApiHub : IDeviceApiHub
{
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IProductionContextService _productionContextService;
    private readonly IBaseStationSseManager _baseStationSseManager;
    private readonly ILogger<DeviceApiHub> _logger;
    private readonly IDeviceApiNotifier _deviceApiNotifier;
    private readonly IUsageMarkCommunicationService _usageMarkCommunicationService;

    public DeviceApiHub(IDeviceApiHubRepository deviceApiHubRepository,
        IProductionContextService productionContextService,
        IBaseStationSseManager baseStationStationSseManager,
        ILogger<DeviceApiHub> logger,
        IDeviceApiNotifier deviceApiNotifier,
        IUsageMarkCommunicationService usageMarkCommunicationService)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
        _productionContextService = productionContextService;
        _baseStationSseManager = baseStationStationSseManager;
        _logger = logger;
        _deviceApiNotifier = deviceApiNotifier;
        _usageMarkCommunicationService = usageMarkCommunicationService;
    }

    public async Task OpenConnections(int productionId)
    {
        var baseStationsToUpdate = new List<Task<bool>>();
        var baseStationsContextToUpdate = new List<Task>();
        var propertyChangedEvents = new List<Task>();

        var connectionTasks = new List<Task<BuildingBlocks.Contracts.Responses.ResponseResult<bool>>>();
        // Only base stations that the production context lists as offline are connected; stations
        // already online are left alone.
        var offlineBaseStationIds = _productionContextService.GetOfflineBaseStationsIdInProduction(productionId);
        var baseStationDtos = await _deviceApiHubRepository.GetBaseStations(offlineBaseStationIds);

        foreach (var bs in baseStationDtos)
        {
            _logger.LogDebug("Establishing connection with device {Data}/{Ip}", bs.Id, bs.IpAddress);

            // Every connection is started before any is awaited, so the stations connect
            // concurrently. CancellationToken.None means these calls cannot be cancelled from
            // here.
            connectionTasks.Add(_baseStationSseManager.OpenConnection(bs.IpAddress, bs.Id, CancellationToken.None));
        }

        var connections = await Task.WhenAll(connectionTasks);

        // Task.WhenAll returns results in the order the tasks were added, so index i matches
        // baseStationDtos[i]. Failures are only logged and do not stop the steps that follow.
        for (var i = 0; i < connections.Length; i++)
        {
            var connectionResult = connections[i];
            if (connectionResult.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.None)
            {
                var failedDevice = baseStationDtos[i];
                _logger.LogError(
                    "Cannot establish connection with device {Data}/{Ip}. Reason: {Message}",
                    failedDevice.Id, failedDevice.IpAddress, connectionResult.Message);
            }
        }

        // Every base station that was looked up is saved and notified, whether or not its
        // connection succeeded.
        foreach (var baseStation in baseStationDtos)
        {
            baseStationsToUpdate.Add(_deviceApiHubRepository.UpdateBaseStation(baseStation));

            // The device state is awaited inside the loop, so these lookups run one at a time
            // while the update tasks already started keep running.
            var baseStationStateInProduction = await _productionContextService.GetDeviceState(baseStation.Id);

            var dpcBaseStationDto = DpcBaseStationDto.DeviceWithMandatoryProperties(baseStation, baseStationStateInProduction);

            dpcBaseStationDto.AntennaPorts =
                baseStation.AntennaPorts.ConvertAll(ap => ap.MapToDto());

            dpcBaseStationDto.MobileTerminals = baseStation.MobileTerminals.ConvertAll(x => x.ToDpcDto());

            propertyChangedEvents.Add(_deviceApiNotifier.DevicePropertyChangedEvent(dpcBaseStationDto));
        }

        // The groups are awaited in order. If one group throws, the remaining groups are not
        // awaited, although their tasks were already started.
        await Task.WhenAll(baseStationsToUpdate);
        await Task.WhenAll(baseStationsContextToUpdate);
        await Task.WhenAll(propertyChangedEvents);
    }

    public async Task CloseConnections(int productionId)
    {
        // This lookup covers all base stations in the production, not only the online ones used
        // later.
        var baseStationsDtos = await _deviceApiHubRepository.GetBaseStationsByProductionId(productionId);
        var unsetUsageMarkTasks = new List<Task<bool>>();

        foreach (var bs in baseStationsDtos)
        {
            try
            {
                // Both calls share one try block. An exception thrown synchronously by the
                // usage-mark call skips CloseConnection for that device, and the loop then moves
                // on to the next one.
                unsetUsageMarkTasks.Add(_usageMarkCommunicationService.UnsetUsageMarkSingleDevice(bs.IpAddress));
                _baseStationSseManager.CloseConnection(bs.IpAddress);
            }
            catch (Exception e)
            {
                _logger.LogError(e,
                    "Cannot remove connection with device {Id};{IpAddress}",
                    bs.Id, bs.IpAddress);
            }
        }

        var baseStationsToUpdate = new List<Task<bool>>();
        var baseStationsContextToUpdate = new List<Task>();
        var propertyChangedEvents = new List<Task>();

        // Only stations that the context lists as online are switched to offline, stored and
        // announced.
        var onlineBaseStationIds = _productionContextService.GetOnlineBaseStationsIdInProduction(productionId);
        var baseStations = await _deviceApiHubRepository.GetBaseStations(onlineBaseStationIds);

        foreach (var baseStation in baseStations)
        {
            baseStation.SetToOfflineState();

            baseStationsToUpdate.Add(_deviceApiHubRepository.UpdateBaseStation(baseStation));
            baseStationsContextToUpdate.Add(_productionContextService.ChangeDeviceToOffline(baseStation.Id));

            // The notification sets Offline explicitly and includes the antenna ports and mobile
            // terminals converted from the entity.
            propertyChangedEvents.Add(_deviceApiNotifier.DevicePropertyChangedEvent(new DpcBaseStationDto()
            {
                Id = baseStation.Id,
                DeviceModel = baseStation.DeviceModel,
                StateInProduction = DeviceStateInProduction.Offline,
                ProductionId = baseStation.ProductionId,
                DefaultAudioInputInterface = baseStation.DefaultAudioInputInterface,
                AntennaPorts = baseStation.AntennaPorts.ConvertAll(ap => ap.MapToDto()),
                MobileTerminals = baseStation.MobileTerminals.ConvertAll(x => x.ToDpcDto()),
            }));
        }

        await Task.WhenAll(baseStationsToUpdate);
        await Task.WhenAll(baseStationsContextToUpdate);
        await Task.WhenAll(propertyChangedEvents);
        // The usage-mark tasks were started in the first loop and are awaited last, so they
        // overlap with the offline updates.
        await Task.WhenAll(unsetUsageMarkTasks);
    }
}
