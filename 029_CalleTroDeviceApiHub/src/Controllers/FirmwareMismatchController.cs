using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Firmware.Commands;
using CalleTro.DeviceApiHub.DataAccess.Requests;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.DeviceApiHub.Controllers;

/// <summary>
///     Controller for Firmware Mismatch
/// </summary>
[ApiController]
[Route("api/[module]/[controller]")]
public class FirmwareMismatchController : BaseController
{
    private readonly IMediator _mediator;

    #region ctor

    /// <summary>
    ///     Firmware Mismatch controller constructor
    /// </summary>
    /// <param name="mediator"></param>
    public FirmwareMismatchController(IMediator mediator)
    {
        _mediator = mediator;
    }

    #endregion

    /// <summary>
    /// Update a Device Firmware that has a firmware mismatch
    /// </summary>
    /// <param name="ipAddress">Device Ip Address</param>
    /// <param name="request">Request Object</param>
    /// <returns></returns>
    /// <remarks>
    /// Sample Request:
    /// 
    ///     PUT api/devicemodule/firmwaremismatch/start/{ipAddress}
    ///     {
    ///         "firmwareFileId": "789b3da1-1f85-4673-9efb-b2f42c386038"
    ///     }
    /// 
    /// </remarks>
    [HttpPut("start/{ipAddress}")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> UpdateFirmwareByDeviceIp(string ipAddress, [FromBody] FirmwareUpdateRequest request)
    {
        var result = await _mediator.Send(new MismatchFirmwareUpdateCommand(ipAddress, request.FirmwareFileId));

        return OkOrError(result);
    }

    /// <summary>
    ///  Close a device connection via SCCv2 if it has a firmware mismatch.
    /// </summary>
    /// <param name="ipAddress">Device IP Address</param>
    /// <returns></returns>
    /// <remarks>
    /// Sample Request:
    /// 
    ///     PUT api/devicemodule/firmwaremismatch/stop/{ipAddress}
    /// 
    /// </remarks>
    [HttpPut("stop/{ipAddress}")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(404, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> CloseConnection(string ipAddress)
    {
        var result = await _mediator.Send(new MismatchFirmwareCloseConnectionCommand(ipAddress));

        return OkOrError(result);
    }
}
