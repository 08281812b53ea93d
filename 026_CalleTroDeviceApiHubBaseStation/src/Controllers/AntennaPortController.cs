/*
 * Exposes HTTP PUT endpoints for antenna-port actions on a base station, each of which only packs
 * input into a MediatR command and returns the command's result. Every action combines the route's
 * baseStationId with the body's AntennaPortId, plus RfChannelId for binding. It sends that command
 * through the injected mediator, awaits it, and turns the result into a response with OkOrError
 * from BaseController. The controller keeps no state beyond the mediator and enforces no order
 * between the calls. Unlike the audio endpoints, these actions carry no device-online filter.
 */
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

/// <summary>
/// The [controller] token expands to AntennaPort, so every action below sits under that segment
/// followed by its own path.
/// </summary>
[ApiController]
[Route("api/[module]/[controller]")]
public class AntennaPortController : BaseController
{
    /// <summary>
    /// This is the only dependency, because each action delegates all work to a command handler
    /// resolved by MediatR.
    /// </summary>
    private readonly IMediator _mediator;

    public AntennaPortController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// The base station comes from the route and the port/channel pair from the body, so one URL
    /// serves every port of that station.
    /// </summary>
    [HttpPut("bindRfChannel/{baseStationId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> BindRfChannelToAntennaPort(int baseStationId, [FromBody] AntennaPortUpdateRequest request)
    {
        // Only the two identifiers are forwarded from the body; any other request content plays no
        // part in the command.
        var result = await _mediator.Send(new BindRfChannelToAntennaPortCommand(baseStationId, request.AntennaPortId, request.RfChannelId));

        // The outcome of the bind is decided entirely by the handler's result, which OkOrError
        // maps to one of the documented status codes.
        return OkOrError(result);
    }
    
    /// <summary>
    /// Uses the base request, so the body needs only AntennaPortId.
    /// </summary>
    [HttpPut("startRfScan/{baseStationId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> StartRfScan(int baseStationId, [FromBody] AntennaPortBaseRequest request)
    {
        // The start route dispatches ScanFrequenciesCommand, so that command's handler holds the
        // start logic.
        var result = await _mediator.Send(new ScanFrequenciesCommand(baseStationId, request.AntennaPortId));

        return OkOrError(result);
    }
    
    /// <summary>
    /// Matches startRfScan and takes the same route and body shape.
    /// </summary>
    [HttpPut("stopRfScan/{baseStationId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> StopRfScan(int baseStationId, [FromBody] AntennaPortBaseRequest request)
    {
        var result = await _mediator.Send(new StopRfScanCommand(baseStationId, request.AntennaPortId));

        return OkOrError(result);
    }
    
    /// <summary>
    /// Like the scan endpoints, it identifies the port only by base station and port id.
    /// </summary>
    [HttpPut("resetAntennaPort/{baseStationId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> ResetAntennaPort(int baseStationId, [FromBody] AntennaPortBaseRequest request)
    {
        var result = await _mediator.Send(new ResetAntennaPortCommand(baseStationId, request.AntennaPortId));

        return OkOrError(result);
    }
    
    /// <summary>
    /// Dispatches IdentifyAntennaPortCommand with the same two identifiers.
    /// </summary>
    [HttpPut("identify/{baseStationId}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> IdentifyAntennaPort(int baseStationId, [FromBody] AntennaPortBaseRequest request)
    {
        var result = await _mediator.Send(new IdentifyAntennaPortCommand(baseStationId, request.AntennaPortId));

        return OkOrError(result);
    }
}
