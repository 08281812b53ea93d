using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.Device;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.DeviceSite;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.RfScan;
using CalleTro.DeviceApiHub.BaseStation.Application.Queries.BaseStation;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Attributes;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using DeviceOnlineRequiredAttribute = CalleTro.DeviceApiHub.Shared.Attributes.DeviceOnlineRequiredAttribute;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class BaseStationController : BaseController
{
    private readonly IMediator _mediator;
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;

    public BaseStationController(IMediator mediator, IDeviceApiHubRepository deviceApiHubRepository)
    {
        _mediator = mediator;
        _deviceApiHubRepository = deviceApiHubRepository;
    }
    
    /// <summary>
    /// Gets all base stations.
    /// </summary>
    /// <returns>OK (200)</returns>
    [HttpGet]
    [ProducesResponseType(200, Type = typeof(IEnumerable<DpcBaseStationDto>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> GetAllBaseStations()
    {
        var result = await _mediator.Send(new GetAllBaseStationsQuery());
        return OkOrError(result);
    }

    /// <summary>
    /// Gets the base stations by id.
    /// </summary>
    /// <param name="baseStationId">Id of the base Station.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    /// <returns>NotFound (404)</returns>
    [HttpGet("{baseStationId}")]
    [ProducesResponseType(200, Type = typeof(DpcBaseStationDto))]
    [ProducesResponseType(400, Type = typeof(DpcBaseStationDto))]
    [ProducesResponseType(404, Type = typeof(DpcBaseStationDto))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> GetBaseStationById(int baseStationId)
    {
        var result = await _mediator.Send(new GetBaseStationByIdQuery(baseStationId));
        return OkOrError(result);
    }

    /// <summary>
    ///  Delete a device
    /// </summary>
    /// <param name="baseStationId">Id of the device to be deleted</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    /// <returns>NotFound (404)</returns>
    [HttpDelete("{baseStationId}")]
    [ProducesResponseType(201, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(404, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> DeleteBaseStationDevice(int baseStationId)
    {
        var result = await _mediator.Send(new DeleteBaseStationByIdCommand(baseStationId));
        return OkOrError(result);
    }
    
    /// <summary>
    /// Updates the site of an existing device.
    /// </summary>
    /// <param name="baseStationId">The identifier of the base station.</param>
    /// <param name="request">The request containing the new site.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    [HttpPut("{baseStationId}/site")]
    public async Task<IActionResult> UpdateDeviceSite(int baseStationId, [FromBody] DeviceSiteUpdateRequest request)
    {
        var result = await _mediator.Send(new UpdateDeviceSiteCommand(baseStationId, request));
        return OkOrError(result);
    }
    
    /// <summary>
    /// Adds a new device to a Production.
    /// </summary>
    /// <param name="productionId">The ID of the Production to which the device will be added.</param>
    /// <param name="request">The request containing the device's IP address.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    /// <returns>NotFound (404)</returns>
    [HttpPost("{productionId}/devices")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(404)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> AddDeviceToStageProduction(int productionId, [FromBody] AddDeviceToProductionRequest request)
    {
        var result = await _mediator.Send(new AddDeviceToProductionCommand(productionId, request.IpAddress, request.EnablePullStrategy));
        return OkOrError(result);
    }
    
    /// <summary>
    /// Updates the frequency scan state of an existing Device.
    /// </summary>
    /// <param name="baseStationId">The id of the device.</param>
    /// <param name="request">The request containing the new settings.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    /// <returns>Status424FailedDependency (424)</returns>
    [HttpPut("{baseStationId}/frequencyScan")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400)]
    [ProducesResponseType(404)]
    [ProducesResponseType(424)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> PutRfScan(int baseStationId, [FromBody] FrequencyScanControlRequest request)
    {
        var command = new RfScanUpdateCommand(baseStationId, request);
        var result = await _mediator.Send(command);
        return OkOrError(result);
    }
    
    /// <summary>
    /// Updates the pairing state of an existing Device.
    /// </summary>
    /// <param name="baseStationId">The id of the device.</param>
    /// <param name="request">The request containing the new settings.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    [HttpPut("{baseStationId}/pairingEnabled")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> PutPairingEnabledByDeviceId(int baseStationId, [FromBody] PairingEnabledRequest request)
    {
        var result = await _mediator.Send(new PairingEnabledCommand(baseStationId, request.PairingEnabled));
        return OkOrError(result);
    }
    
    [HttpGet("GetDbState")]
    [ProducesResponseType(200, Type = typeof(List<BaseStationDto>))]
    [ProducesResponseType(400, Type = typeof(List<BaseStationDto>))]
    [ProducesResponseType(404, Type = typeof(List<BaseStationDto>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> GetDbState()
    {
        var result = await _deviceApiHubRepository.GetBaseStations();
        return OkOrError(result);
    }
    
    /// <summary>
    /// Resets the PSU state of the Device.
    /// </summary>
    /// <param name="baseStationId">The id of the Device.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    [HttpPut("{baseStationId}/resetPsuState")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> ClearStateByDeviceId(int baseStationId)
    {
        var result = await _mediator.Send(new ResetPsuStateCommand(baseStationId));
        return OkOrError(result);
    }

}
