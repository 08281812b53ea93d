/*
 * Manages audio links on base stations over HTTP: create, update, delete and list them, and group
 * mobile terminals on one station. Every action maps its inputs onto a MediatR command or query,
 * awaits it, and passes the result to a base-controller helper, OkOrError or, for creation,
 * CreatedOrError. Add, update and delete run the DeviceOnlineRequired filter first; Group and the
 * two reads do not.
 */
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioLink;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;
using CalleTro.DeviceApiHub.BaseStation.Application.Queries;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Attributes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class AudioLinkController : BaseController
{
    private readonly MediatR.IMediator _mediator;

    public AudioLinkController(MediatR.IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// No {baseStationId} appears in this route, so [ApiController] binds the int from the query
    /// string, as in POST .../AudioLink?baseStationId=3; the same holds for the PUT and DELETE
    /// actions.
    /// </summary>
    [HttpPost]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status201Created, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(ResponseResult<bool>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> AddAudioLink(int baseStationId, [FromBody] CreateAudioLinkRequest request)
    {
        // All five body fields are forwarded unchanged; this action does no checking of its own.
        var command = new AddAudioLinkCommand(baseStationId, request.MobileTerminalId, request.IsIem, request.Mode, request.RfChannel, request.AudioIndex); 
        var response = await _mediator.Send(command);

        // Gives CreatedOrError this action's name and a route-value object whose id is
        // response.Data, along with the full response, the inputs a created-at-action result uses
        // to form its location.
        return CreatedOrError(nameof(AddAudioLink), new { id = response.Data }, response);
    }

    /// <summary>
    /// Unlike the other writes, Group takes baseStationId from the path, hands the whole request
    /// object to the command, and passes the caller's CancellationToken to Send so the handler can
    /// see an aborted request.
    /// </summary>
    [HttpPost("{baseStationId}/group")]
    public async Task<IActionResult> Group(
        int baseStationId,
        [FromBody] GroupMobileTerminalsRequest request,
        CancellationToken cancellationToken)
    {
        var command = new GroupMobileTerminalsCommand(
            baseStationId,
            request);

        var response = await _mediator.Send(command, cancellationToken);

        return OkOrError(response);
    }

    [HttpPut]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> PutAudioLink(int baseStationId, [FromBody] UpdateAudioLinkRequest request)
    {
        var command = new UpdateAudioLinkCommand(baseStationId, request.Index, request.Mode);

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }

    [HttpDelete]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> DeleteAudioLink(int baseStationId, [FromBody] AudioLinkDeleteRequest request)
    {
        // The link to remove is named in the JSON body rather than the URL, so callers must send a
        // body with this DELETE.
        var command = new DeleteAudioLinkCommand(baseStationId, request.AudioLinkId);

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }

    [HttpGet("infos")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IEnumerable<AudioLinkInfoDto>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> GetAudioLinkInfos()
    {
        var query = new GetAllAudioLinkInfoQuery();
        var response = await _mediator.Send(query);

        return OkOrError(response);
    }

    [HttpGet]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IEnumerable<AudioLinkInfoDto>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> GetAudioLinks(string ip)
    {
        // ip is bound from the query string, as in GET .../AudioLink?ip=..., and reaches the query
        // unchanged.
        var query = new GetAllAudioLinkQuery(ip);
        var response = await _mediator.Send(query);

        return OkOrError(response);
    }
}
