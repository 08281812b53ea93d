/*
 * Reacts to usage-mark SSE messages from a base station. If the usage mark service reports the
 * device's IP as used by another instance, the hub drops the device: it closes the SSE connection,
 * marks the device offline, sets it to WrongWorkingPlace in the production, saves it and pushes a
 * property change. Otherwise the message is ignored.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.SSCv2Connector.Events;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public class UsageMarkSseEventHandler : BaseStationSseEventHandler, IUsageMarkSseEventHandler
{
    private readonly IUsageMarkCommunicationService _usageMarkCommunicationService;
    private readonly IProductionContextService _productionContextService;
    private readonly IDeviceApiNotifier _deviceApiNotifier;
    private readonly IBaseStationSseManager _baseStationSseManager;
    
    public UsageMarkSseEventHandler(ILogger<UsageMarkSseEventHandler> logger,
        IDeviceApiHubRepository repository,
        IUsageMarkCommunicationService usageMarkCommunicationService,
        IProductionContextService productionContextService,
        IDeviceApiNotifier deviceApiNotifier,
        IBaseStationSseManager baseStationSseManager)
        : base(logger, repository)
    {
        _usageMarkCommunicationService = usageMarkCommunicationService;
        _productionContextService = productionContextService;
        _deviceApiNotifier = deviceApiNotifier;
        _baseStationSseManager = baseStationSseManager;
    }

    protected override Task Handle(MessageReceivedEventArgs sseMessage, BaseStationDto baseStation)
    {
        // A false Data ends handling with nothing changed.
        if (!(_usageMarkCommunicationService.IsUsedByOtherInstance(baseStation.IpAddress).Result.Data))
        {
            return Task.CompletedTask;
        }
        
        _logger.LogWarning("Device with IP {IpAddress} is marked as in use by another instance.", baseStation.IpAddress);
        _baseStationSseManager.CloseConnection(baseStation.IpAddress);
        // The in-memory DTO is set offline before it is saved and before the notification DTO is
        // built from it, so both carry the offline state.
        baseStation.SetToOfflineState();
        _productionContextService.ChangeDeviceState(baseStation.Id, DeviceStateInProduction.WrongWorkingPlace);
        _deviceApiHubRepository.UpdateBaseStation(baseStation);
        // The notification DTO starts from the mandatory base station fields with
        // WrongWorkingPlace, then gets the converted mobile terminals and antenna ports, so
        // listeners receive those lists with the change.
        var bsDto = DpcBaseStationDto.DeviceWithMandatoryProperties(baseStation, DeviceStateInProduction.WrongWorkingPlace);
        bsDto.MobileTerminals = baseStation.MobileTerminals.ConvertAll(x => x.ToDpcDto());
        bsDto.AntennaPorts = baseStation.AntennaPorts.ConvertAll(x => x.MapToDto());
        _deviceApiNotifier.DevicePropertyChangedEvent(bsDto);
        
        return Task.CompletedTask;
    }
}
