/*
 * Exposes one GET endpoint that sends a GetInstanceIdQuery through MediatR and hands the outcome
 * to the inherited OkOrError helper; the declared responses are 200 with a string and 500.
 */
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.Settings.Application.Settings.Queries;
using MediatR;
using Microsoft.AspNetCore.Mvc;


namespace CalleTro.Settings.Api.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class MatomoController : BaseController
{
    private readonly IMediator _mediator;

    public MatomoController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet("instanceId")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<string>> GetId()
    {
        return OkOrError(await _mediator.Send(new GetInstanceIdQuery()));
    }
}
