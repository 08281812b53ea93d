/*
 * Exposes one PUT endpoint that changes a base station's network adapter settings. It first asks
 * the production context service whether the device is online. If the device is offline, it
 * returns a validation error and sends no command. Otherwise it sends an update command through
 * MediatR and maps the result to an HTTP response with OkOrError.
 */
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.NetworkAdapters;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class NetworkAdapterController : BaseController
{
    private readonly IMediator _mediator;
    /// <summary>
    /// Used only for the online check before an update.
    /// </summary>
    private readonly IProductionContextService _productionContextService;
    
    public NetworkAdapterController(IMediator mediator, IProductionContextService productionContextService)
    {
        _mediator = mediator;
        _productionContextService = productionContextService;
    }

    /// <summary>
    /// Updates the Network Adapter of an existing Device.
    /// </summary>
    /// <param name="baseStationId">The identifier of the base station.</param>
    /// <param name="request">The request containing the new settings.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    /// <returns>NotFound (404)</returns>
    [HttpPut("{baseStationId}/update")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> PutNetworkAdapterByBaseStationId(
        int baseStationId,
        [FromBody] NetworkAdapterUpdateRequest request)
    {
        // The check runs before the command is built, so an offline device never reaches the
        // handler; the error carries a message key rather than display text.
        if (!await _productionContextService.IsDeviceOnline(baseStationId))
            return OkOrError(ResponseResult.ValidationError<string>("api_error_basestation_must_be_online"));
        
        // The route id and the request body are passed to the command unchanged.
        var result = await _mediator.Send(new UpdateNetworkAdapterCommand(baseStationId, request));
        return OkOrError(result);
    }
}
