using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.RfChannel;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Shared.Attributes;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using DeviceOnlineRequiredAttribute = CalleTro.DeviceApiHub.Shared.Attributes.DeviceOnlineRequiredAttribute;

namespace CalleTro.DeviceApiHub.BaseStation.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class RfChannelController : BaseController
{
    private readonly IMediator _mediator;

    public RfChannelController(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    /// <summary>
    /// Updates a rf channel
    /// </summary>
    /// <param name="baseStationId">The identifier of the base station.</param>
    /// <param name="rfChannelId">The rf channel id.</param>
    /// <param name="request">The request containing the new settings.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    [HttpPut("{baseStationId}/update/{rfChannelId}")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(400, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> PutRfChannelByBaseStationId(int baseStationId, int rfChannelId, [FromBody] RfChannelUpdateRequest request)
    {
        var result = await _mediator.Send(new UpdateRfChannelCommand(baseStationId, rfChannelId, request));
        return OkOrError(result);
    }
    
    /// <summary>
    /// Remove a rf channel
    /// </summary>
    /// <param name="baseStationId">The identifier of the base station.</param>
    /// <param name="rfChannelId">The rf channel id.</param>
    /// <returns>OK (200)</returns>
    /// <returns>BadRequest (400)</returns>
    /// <returns>NotFound (404)</returns>
    [HttpPut("{baseStationId}/remove/{rfChannelId}")]
    [TypeFilter(typeof(DeviceOnlineRequiredAttribute))]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(404, Type = typeof(bool))]
    [ProducesResponseType(500)]
    public async Task<IActionResult> RemoveRfChannelByBaseStationId(int baseStationId, int rfChannelId)
    {
        var result = await _mediator.Send(new RemoveRfChannelCommand(baseStationId, rfChannelId));
        return OkOrError(result);
    }
}
