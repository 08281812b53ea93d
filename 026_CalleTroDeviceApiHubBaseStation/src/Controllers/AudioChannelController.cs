/*
 * Exposes PUT endpoints that update a base station's audio input channels, audio output channels
 * and its default audio input interface. Each action copies the route's baseStationId and selected
 * body fields into a MediatR command, awaits it and maps the result through BaseController's
 * OkOrError. Every action is wrapped in DeviceOnlineRequiredAttribute through TypeFilter, so that
 * filter runs before the handler. Nothing is shared between calls apart from the injected
 * mediator.
 */
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Shared.Attributes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MediatR;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class AudioChannelController : BaseController
{
    private readonly IMediator _mediator;

    /// <summary>
    /// The parameter has the same name as the field, which is why the assignment must use this to
    /// reach the field.
    /// </summary>
    public AudioChannelController(IMediator _mediator)
    {
        this._mediator = _mediator;
    }

    /// <summary>
    /// TypeFilter builds the filter with its constructor arguments resolved from dependency
    /// injection, so the attribute can use registered services.
    /// </summary>
    [HttpPut("{baseStationId}/Input")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> PutInputIemAudioLinkUpdate(int baseStationId, [FromBody] AudioInputUpdateRequest request)
    {
        // Index chooses the input channel; IemAudioLink, Name and Source are passed through
        // unchanged for the handler to apply.
        var result =
            await _mediator.Send(new UpdateAudioInputCommand(baseStationId, request.Index, request.IemAudioLink,
                                                            request.Name, request.Source));
        return OkOrError(result);
    }

    /// <summary>
    /// Here the base station id comes before the action segment, unlike the antenna-port routes.
    /// </summary>
    [HttpPut("{baseStationId}/Output")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> PutAudioOutputUpdate(int baseStationId,
        [FromBody] AudioOutputUpdateRequest request)
    {
        // Three separate flags switch the Dante, MADI 1 and MADI 2 paths for the output chosen by
        // Index.
        var result =
            await _mediator.Send(new UpdateAudioOutputCommand(baseStationId, request.Index, request.MicAudioLink,
                                                            request.DanteEnabled, request.Madi1Enabled,
                                                            request.Madi2Enabled));
        return OkOrError(result);
    }
    
    /// <summary>
    /// Sets one value for the whole station, so no channel index is taken.
    /// </summary>
    [HttpPut("{baseStationId}/DefaultAudioInputInterface")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status404NotFound, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> PutDefaultAudioInterfaceUpdate(int baseStationId,
        [FromBody] DefaultAudioInterfaceRequest request)
    {
        // Only AudioChannelSource is read from the body.
        var result =
            await _mediator.Send(new UpdateDefaultAudioInputInterfaceCommand(baseStationId,request.AudioChannelSource));
        return OkOrError(result);
    }
}
