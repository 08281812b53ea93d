using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Shared.Attributes;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using DeviceOnlineRequiredAttribute = CalleTro.DeviceApiHub.Shared.Attributes.DeviceOnlineRequiredAttribute;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class MobileTerminalController : BaseController
{
    private readonly IMediator _mediator;
    
    public MobileTerminalController(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    /// <summary>
    /// Updates a Mt.
    /// </summary>
    /// <param name="baseStationId">The id of the Device.</param>
    /// <param name="mobileTerminalId">The mt id</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    [HttpPut("{baseStationId}/update/{mobileTerminalId}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(400, Type = typeof(string))]
    [ProducesResponseType(404, Type = typeof(string))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> UpdateMt(int baseStationId, int mobileTerminalId, [FromBody] MobileTerminalUpdateRequest request, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new UpdateMobileTerminalCommand(baseStationId, mobileTerminalId, request), cancellationToken);
        return OkOrError(result);
    }
    
    /// <summary>
    /// Pairs to a new Mt.
    /// </summary>
    /// <param name="baseStationId">The id of the Device.</param>
    /// <param name="request">The request containing the settings for the Mt.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    [HttpPost("{baseStationId}/pair")]
    [ProducesResponseType(200, Type = typeof(int))]
    [ProducesResponseType(400, Type = typeof(int))]
    public async Task<IActionResult> PairMt(int baseStationId, [FromBody] MobileTerminalDapiRequest request, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new PairMobileTerminalCommand(baseStationId, request.Uid), cancellationToken);
        return OkOrError(result);
    }
    
    /// <summary>
    /// Unpairs a Mt.
    /// </summary>
    /// <param name="baseStationId">The id of the Device.</param>
    /// <param name="request">The request containing the settings for the Mt.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    [HttpDelete("{baseStationId}/unpair")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> UnpairMt(int baseStationId, [FromBody] MobileTerminalDapiRequest request, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new UnPairCommand(baseStationId, request.Uid), cancellationToken);
        return OkOrError(result);
    }
    
    /// <summary>
    /// Updates the firmware of the Devices mobile terminal.
    /// </summary>
    /// <param name="baseStationId">The identifier of the Device which mobile terminal shall be updated.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    /// <returns>NotFound (404)</returns>
    [HttpPut("{baseStationId}/firmwareupdate")]
    [ProducesResponseType(201, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(404, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> UpdateMobileTerminalFirmware(int baseStationId)
    {
        var result = await _mediator.Send(new UpdateMobileTerminalFirmwareCommand(baseStationId));
        return OkOrError(result);
    }
    
    /// <summary>
    /// Clear the firmware state of the MobileTerminal.
    /// </summary>
    /// <param name="baseStationId">The id of the Device.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    [HttpPut("{baseStationId}/clearState")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> ClearMtFirmwareStateByDeviceId(int baseStationId)
    {
        var result = await _mediator.Send(new ClearMtFirmwareStateCommand(baseStationId));
        return OkOrError(result);
    }
}
