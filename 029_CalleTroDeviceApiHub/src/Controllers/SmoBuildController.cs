using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.SmoBuild;
using CalleTro.DeviceApiHub.Application.Firmware.Commands;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.DeviceApiHub.Controllers;

/// <summary>
///     Endpoints relationated to SMO Build 
/// </summary>
[ApiController]
[Route("api/[module]/[controller]")]
public class SmoBuildController : BaseController
{
    private readonly IMediator _mediator;

    #region ctor

    /// <summary>
    ///     SMO Build controller constructor
    /// </summary>
    /// <param name="mediator"></param>
    public SmoBuildController(IMediator mediator)
    {
        _mediator = mediator;
    }
    #endregion

    /// <summary>
    ///     Gets whether the SMO is building or not
    /// </summary>
    /// <param name="ip">The device IP Address</param>
    /// <returns></returns>
    [HttpGet("checkbuild/{ip}")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(401)]
    [ProducesResponseType(404)]
    [ProducesResponseType(503)]
    public async Task<IActionResult> IsSmoBuild([FromRoute] string ip)
    {
        var result = await _mediator.Send(new CheckSmoBuildActiveCommand(ip));

        return OkOrError(result);
    }

    /// <summary>
    ///     Gets the progress of the device SMO Build
    /// </summary>
    /// <param name="ip">The device IP Address</param>
    /// <returns></returns>
    [HttpGet("updateprogress/{ip}")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(401)]
    [ProducesResponseType(404)]
    [ProducesResponseType(503)]
    public async Task<IActionResult> GetProgress([FromRoute] string ip)
    {
        var result = await _mediator.Send(new SmoBuildUpdateProgressCommand(ip));

        return OkOrError(result);
    }

    /// <summary>
    ///     Starts the SMO Build Update for the device. If a smo build is ready to be installed it will install it and restart (not a firmware update, is a fast update)
    /// </summary>
    /// <param name="ip">The device IP Address</param>
    /// <returns></returns>
    [HttpPut("startupdate/{ip}")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(401)]
    [ProducesResponseType(404)]
    [ProducesResponseType(503)]
    public async Task<IActionResult> StartUpdate([FromRoute] string ip)
    {
        var result = await _mediator.Send(new SmoBuildFirmwareUpdateCommand(ip));

        return OkOrError(result);
    }
}
