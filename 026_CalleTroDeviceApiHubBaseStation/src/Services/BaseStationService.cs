/*
 * Handles requests for one base station by id: each method loads the stored record and returns a
 * BaseStationNotFound error when it is missing. It then forwards a command to the device's IP
 * address, changes stored or in-memory data, or combines stored data with live production state.
 * Deletion closes the SSE connection if the production is online, removes the database row and
 * clears the production context entry; DeleteBaseStationFromProduction adds a DeviceRemovedEvent
 * on top of that. Only UpdateDefaultAudioInterface and DeleteBaseStationFromProduction wrap their
 * work in the inherited CheckForExceptions.
 */
using System.Threading.Tasks;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.DeviceApiHub.BaseStation.Application.Extensions;
using CalleTro.DeviceApiHub.Shared.Base;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.Logging;
using CalleTro.BuildingBlocks.Contracts.Enums;
using Microsoft.Extensions.DependencyInjection;
using System;
using MassTransit;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.Contracts.BaseStation;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public class BaseStationService : DeviceBaseCreator, IBaseStationService
{
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly IProductionContextService _productionStateService;
    private readonly IErrorsFactory _errorsFactory;
    private readonly IBus _busPublisher;
    private readonly IBaseStationSseManager _baseStationSseManager;

    public BaseStationService(IDeviceApiHubRepository deviceApiHubRepository,
        IDeviceCommunicationAdapter deviceCommunicationAdapter,
        IProductionContextService productionContextService,
        IBus busPublisher,
        ILogger<BaseStationService> logger,
        IErrorsFactory errorsFactory,
        IBaseStationSseManager baseStationSseManager) : base(logger)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _productionStateService = productionContextService;
        _busPublisher = busPublisher;
        _errorsFactory = errorsFactory;
        _baseStationSseManager = baseStationSseManager;
    }

    /// <summary>
    /// Only the stored record changes, and the device is not contacted. The boolean returned to the
    /// caller does not depend on the outcome of UpdateBaseStation.
    /// </summary>
    public Task<ResponseResult<bool>> UpdateDefaultAudioInterface(int baseStationId, AudioChannelSource audioChannelSource)
    {
        return CheckForExceptions(async () =>
        {
            var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);

            if (baseStation is null)
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);

            baseStation.DefaultAudioInputInterface = audioChannelSource;

            await _deviceApiHubRepository.UpdateBaseStation(baseStation);

            return ResponseResult.Ok(true);
        });
    }

    /// <summary>
    /// The id is resolved to the stored IP address, and the adapter's result is returned unchanged.
    /// </summary>
    public async Task<ResponseResult<bool>> SetPairingMode(int baseStationId, PairingModeUpdate pairingModeUpdate)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStation is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        return await _deviceCommunicationAdapter.SetDevicePairingMode(baseStation.IpAddress, pairingModeUpdate);

    }

    /// <summary>
    /// The stream is closed first, while the IP address is still known from the loaded record. The
    /// result of CloseConnection is only logged. If the database delete returns false, the call
    /// fails with BaseStationDoesNotExistInDb and the production context entry is kept.
    /// </summary>
    public async Task<ResponseResult<bool>> DeleteBaseStationAndUnsubscribe(int baseStationId)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);

        if (baseStation is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        if (await _productionStateService.IsProductionOnlineWithBaseStationId(baseStationId))
        {
            var result = _baseStationSseManager.CloseConnection(baseStation.IpAddress);
            _logger.LogDebug("{IpAddress} Subscription has been removed with result: {Result}", baseStation.IpAddress, result);
        }

        var deleted = await _deviceApiHubRepository.DeleteBaseStation(baseStationId);
        if (!deleted)
        {
            return _errorsFactory.BaseStationDoesNotExistInDb<bool>(baseStationId);
        }

        await _productionStateService.Remove(baseStationId);

        return ResponseResult.Ok(deleted);
    }

    /// <summary>
    /// The record is loaded before deletion so that its IP address can still go into the event. If
    /// nothing is found, the delete call returns not found and the event is skipped; on any failed
    /// delete, that failure result is returned as is.
    /// </summary>
    public Task<ResponseResult<bool>> DeleteBaseStationFromProduction(int baseStationId)
    {
        return CheckForExceptions(async () =>
        {
            var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);

            var response = await DeleteBaseStationAndUnsubscribe(baseStationId);
            
            if(response.ErrorType != ErrorType.None)
                return response;

 
            await _busPublisher.Publish(new DeviceRemovedEvent(baseStationId, baseStation?.IpAddress));
 
            return ResponseResult.Ok(true);
        });
    }

    public async Task<ResponseResult<bool>> SetIdentificationMode(int baseStationId, DeviceIdentificationUpdate deviceIdentificationUpdate)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStation is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        return await _deviceCommunicationAdapter.SetDeviceIdentification(baseStation.IpAddress, deviceIdentificationUpdate);
    }

    /// <summary>
    /// The PSU states are only cleared when the production context reports the device as
    /// NotResponding; any other state returns BaseStationIsNotOffline. Both Psu1 and Psu2 are set
    /// to Off on the loaded object.
    /// </summary>
    public async Task<ResponseResult<bool>> ResetPsuState(int baseStationId)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStation is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        var deviceState = await _productionStateService.GetDeviceState(baseStation.Id);


        if (deviceState != DeviceStateInProduction.NotResponding)
        {
            return _errorsFactory.BaseStationIsNotOffline<bool>(baseStationId);
        }

        baseStation.Health.PowerSupply.Psu1 = PowerSupplyState.Off;
        baseStation.Health.PowerSupply.Psu2 = PowerSupplyState.Off;

        return ResponseResult.Ok(true);
    }

    /// <summary>
    /// The mapped DTO has its StateInProduction overwritten with the live state from the production
    /// context, so that field reflects production state rather than the stored record.
    /// </summary>
    public async Task<ResponseResult<DpcBaseStationDto>> GetDpcBaseStationDto(int baseStationId)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStation is null)
        {
            return _errorsFactory.BaseStationNotFound<DpcBaseStationDto>(baseStationId);
        }

        var dpcDto = baseStation.MapToDto();

        dpcDto.StateInProduction = await _productionStateService.GetDeviceState(baseStation.Id);

        return ResponseResult.Ok(dpcDto);

    }
}
