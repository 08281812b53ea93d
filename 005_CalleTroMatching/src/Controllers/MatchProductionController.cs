/*
 * Exposes HTTP endpoints for device matching, and each forwards its input to the mediator as a
 * command. The first endpoint starts matching a production with a set of devices. Others apply an
 * operator action to one matching process or read the status of several. The rest are obsolete: a
 * feature flag check and a device skip. Every endpoint passes its result to the inherited
 * OkOrError to build the HTTP response, so status codes come from that result rather than from
 * this class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Matching.Commands;
using CalleTro.Matching.Contracts.Requests;
using CalleTro.Matching.Contracts.Responses;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.Matching.Controllers;

/// <summary>
/// The [controller] token resolves to "MatchProduction", so every route here sits under that
/// segment.
/// </summary>
[ApiController]
[Route("api/[module]/[controller]")]
public class MatchProductionController : BaseController
{
    private readonly IMediator _mediator;

    /// <summary>
    /// The mediator is the only dependency, and every endpoint except the feature flag check goes
    /// through it.
    /// </summary>
    public MatchProductionController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Match production with RF devices
    /// </summary>
    /// <param name="id">Production Id for matching</param>
    /// <param name="deviceIds">Devices connected to production (RF)</param>
    /// <returns>Returns the started device matching processes</returns>
    /// <response code="200">Returns the started device matching processes</response>
    /// <response code="400">If production has Down status </response>
    /// <response code="404">If production not found</response>
    [HttpPut("{id}")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> MatchProduction(int id, [FromBody] List<int> deviceIds)
    {
        // The body's device id list is passed unchanged, so an empty or duplicated list is
        // handled, or rejected, by whatever handles the command.
        var result = await _mediator.Send(new MatchDevicesToProductionCommand(id, deviceIds));
        return OkOrError(result);
    }

    [HttpPut("action")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(404, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> MatchingAction([FromBody]MatchingAction request)
    {
        // Only the device id, process uid, production id and action type are copied from the
        // request into the command.
        var result = await _mediator
            .Send(new MatchingActionCommand(request.DeviceId, request.ProcessUid, request.ProductionId, request.ActionType));
        return OkOrError(result);
    }

    [HttpPost("status")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<List<MatchingStateResponse>>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<List<MatchingStateResponse>>))]
    [ProducesResponseType(404, Type = typeof(ResponseResult<List<MatchingStateResponse>>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> GetMatchingStatus([FromBody]List<Guid> processUid)
    {
        // The process ids arrive in the request body rather than the URL, and the whole list goes
        // into one command, so one call returns statuses for many processes.
        var result = await _mediator
            .Send(new GetMatchingStatusCommand(processUid));
        return OkOrError(result);
    }

    /// <summary>
    /// Is matching with BE service feature flag enabled.
    /// </summary>
    /// <returns>Returns <c>true</c> if enabled.</returns>
    [Obsolete("FeatureFlag is removed, returning constant value")]
    [HttpGet("isenabled")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(404, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(500)]
    public IActionResult GetMatchingEnabledFeatureFlag()
    {
        // Always reports true without consulting the mediator or any configuration.
        var response = ResponseResult.Ok(true);
        return OkOrError(response);
    }
    
    [Obsolete("skip device should not be used after moving matching to BE")]
    [HttpPut("skipdevice/{deviceId}")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(404, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> SkipDevice(int deviceId)
    {
        // Every skipped device is marked sync failed with this same fixed error key, whatever the
        // actual reason for skipping.
        var result = await _mediator.Send(new ChangeDeviceToSyncFailedCommand(deviceId, "api_error_matching_device_skipped_prematching_conditions_not_met"));
        return OkOrError(result);
    }
}
