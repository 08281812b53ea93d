/*
 * Exposes three HTTP PUT endpoints that set a clock source on one base station, one each for the
 * madi1, madi2 and wordclock targets. Each action builds a command from the route's baseStationId
 * and the body's AudioInterfaceSource, sends it through MediatR, and hands the handler's response
 * to the base controller's OkOrError to form the HTTP result. The actions share no state apart
 * from the injected mediator, and they need no call order.
 */
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioInterface;
using CalleTro.DeviceApiHub.BaseStation.Application.Queries;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Shared.Attributes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioLink;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

/// <summary>
/// With [ApiController], a body that fails to bind is answered with 400 before any action runs, and
/// [controller] in the route becomes AudioInterface.
/// </summary>
[ApiController]
[Route("api/[module]/[controller]")]
public class AudioInterfaceController : BaseController
{
    /// <summary>
    /// Only dependency; every action dispatches through it, so the handler registered for each
    /// command decides the outcome.
    /// </summary>
    private readonly MediatR.IMediator _mediator;

    public AudioInterfaceController(MediatR.IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// For example, PUT .../AudioInterface/5/madi1 yields an UpdateMadi1SourceClockCommand for base
    /// station 5. TypeFilter builds DeviceOnlineRequiredAttribute through dependency injection and
    /// runs it before the action.
    /// </summary>
    [HttpPut("{baseStationId}/madi1")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> SetMadi1OutputClock(int baseStationId, [FromBody] AudioInterfaceUpdateRequest request)
    {
        var command =  new UpdateMadi1SourceClockCommand(
            baseStationId, request.AudioInterfaceSource);

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }

    /// <summary>
    /// Same flow as madi1, differing only in the command type sent.
    /// </summary>
    [HttpPut("{baseStationId}/madi2")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> SetMadi2OutputClock(int baseStationId, [FromBody] AudioInterfaceUpdateRequest request)
    {
        var command = new UpdateMadi2SourceClockCommand(
            baseStationId, request.AudioInterfaceSource);

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }

    [HttpPut("{baseStationId}/wordclock")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> SetWordClockOutputClock(int baseStationId, [FromBody] AudioInterfaceUpdateRequest request)
    {
        var command = new UpdateWordClockSourceClockCommand(
            baseStationId, request.AudioInterfaceSource);

        var response = await _mediator.Send(command);

        return OkOrError(response);
    }
}
