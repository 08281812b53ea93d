/*
 * Handles device claiming, licensing and firmware checks for base stations over HTTP. Each action
 * copies its route or body values into a MediatR command, awaits it, and returns the result
 * through the base controller's OkOrError. Devices are identified by IP address in every action
 * except the RF-restrictions read, which takes a numeric base station id. None of these actions
 * apply the DeviceOnlineRequired filter used by the audio controllers.
 */
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AuthenticationStates;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.FirmwareMismatch;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.Licensing;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class AuthenticationStateController : BaseController
{
    private readonly MediatR.IMediator _mediator;

    public AuthenticationStateController(MediatR.IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// The body carries the target IP and the password; both go straight into ClaimDeviceCommand,
    /// and this action adds no check of its own.
    /// </summary>
    [HttpPost("claim")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status400BadRequest,  Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> ClaimDevice([FromBody] ClaimDeviceRequest request)
    {
        var command = new ClaimDeviceCommand(
            request.IpAddress,
            request.Password
        );

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }
    /// <summary>
    /// The ip route segment is taken as a raw string, so any text that fits one path segment
    /// reaches the command; this read goes through a command type rather than a query.
    /// </summary>
    [HttpGet("LicenseEntitlement/{ip}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseResult<LicenseEntitlementDto>))]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status403Forbidden)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> GetLicenseEntitlement([FromRoute] string ip)
    {
        var command = new GetLicenseEntitelementCommand(
            ip
        );

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }
    /// <summary>
    /// The declared responses, 409 Conflict among them, are metadata for API descriptions; the
    /// status actually returned comes from the handler's response through OkOrError.
    /// </summary>
    [HttpPost("License/activate")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status403Forbidden)]
    [ProducesResponseType(StatusCodes.Status409Conflict)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> ActivateLicense([FromBody] ActivateLicenseRequest request)
    {
        var command = new ActivateLicenseCommand(
            request.IpAddress,
            request.Code
        );

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }
    /// <summary>
    /// baseStationId must parse as an int; a non-numeric segment fails model binding and
    /// [ApiController] answers 400 before the action runs.
    /// </summary>
    [HttpGet("License/rfrestrictions/{baseStationId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseResult<RfRestrictionsDto>))]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(StatusCodes.Status403Forbidden)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    public async Task<IActionResult> GetRfRestrictions([FromRoute] int baseStationId)
    {
        var command = new GetRfRestrictionsCommand(
            baseStationId
        );

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }
    /// <summary>
    /// Keyed by the ip route segment, in the same way as the entitlement read.
    /// </summary>
    [HttpGet("FirmwareMismatch/{ip}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status400BadRequest,  Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> DetectFirmwareMismatch([FromRoute] string ip)
    {
        var command = new DetectFirmwareMismatchCommand(
            ip
        );

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }
}
