/*
 * Maps HTTP routes for reading and changing settings onto MediatR queries and commands. Each
 * action builds one request object, awaits IMediator.Send, and passes the result to the inherited
 * OkOrError helper, which forms the response. Reads cover notification, general, account and
 * profile settings, plus lookup lists of time zones, countries and time formats. Writes are a
 * partial notification update and a full general-settings replacement. The controller keeps no
 * state besides the mediator, so actions are independent and can be called in any order.
 */
using CalleTro.BuildingBlocks.Api.Controllers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Settings.Commands;
using CalleTro.Settings.Application.Settings.Queries;
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.Settings.Contracts.Requests;
using MediatR;
using Microsoft.AspNetCore.Mvc;


namespace CalleTro.Settings.Api.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class SettingsController : BaseController
{
    /// <summary>
    /// Injected mediator that every action goes through; the handlers MediatR resolves for each
    /// query or command do the actual work.
    /// </summary>
    private readonly IMediator _mediator;

    public SettingsController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet("notification")]
    [ProducesResponseType(200, Type = typeof(NotificationSettingsDto))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<NotificationSettingsDto>> GetNotificationSettings()
    {
        return OkOrError(await _mediator.Send(new GetNotificationSettingsQuery()));
    }

    [HttpGet("general")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<GeneralSettingsDto>))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<ResponseResult<GeneralSettingsDto>>> GetGeneralSettings()
    {
        return OkOrError(await _mediator.Send(new GetGeneralSettingsQuery()));
    }

    [HttpGet("account")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<AccountSettingsDto>))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<ResponseResult<AccountSettingsDto>>> GetAccountSettings()
    {
        return OkOrError(await _mediator.Send(new GetAccountSettingsQuery()));
    }

    /// <summary>
    /// PATCH binds a partial request DTO from the body and wraps it in a partial-update command,
    /// unlike the PUT below, which takes a complete GeneralSettingsDto.
    /// </summary>
    [HttpPatch("notification")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<NotificationSettingsDto>))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<NotificationSettingsDto>> PatchNotificationSettings([FromBody] PartialNotificationSettingsRequestDto requestDto)
    {
        return OkOrError(await _mediator.Send(new PartiallyUpdateNotificationSettingsCommand(requestDto)));
    }

    /// <summary>
    /// This is the only action that declares a 400 response, carrying a ResponseResult, alongside
    /// 200 and 500.
    /// </summary>
    [HttpPut("general")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<GeneralSettingsDto>))]
    [ProducesResponseType(400, Type = typeof(ResponseResult<GeneralSettingsDto>))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<ResponseResult<GeneralSettingsDto>>> PutGeneralSettings([FromBody] GeneralSettingsDto requestDto)
    {
        return OkOrError(await _mediator.Send(new UpdateGeneralSettingsCommand(requestDto)));
    }

    [HttpGet("profile")]
    [ProducesResponseType(200, Type = typeof(ResponseResult<ProfileSettingsDto>))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<ResponseResult<ProfileSettingsDto>>> GetProfileSettings()
    {
        return OkOrError(await _mediator.Send(new GetProfileSettingsQuery()));
    }
    /// <summary>
    /// The language route segment is passed to the query unchanged and is not checked here; for
    /// example, GET .../timeZones/de sends GetTimeZonesQuery("de").
    /// </summary>
    [HttpGet("timeZones/{language}")]
    [ProducesResponseType(200, Type = typeof(DisplayItemDto[]))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<DisplayItemDto[]>> GetTimeZones(string language)
    {
        return OkOrError(await _mediator.Send(new GetTimeZonesQuery(language)));
    }
    [HttpGet("countries/{language}")]
    [ProducesResponseType(200, Type = typeof(IEnumerable<DisplayItemDto>))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<IEnumerable<DisplayItemDto>>> GetCountries(string language)
    {
        return OkOrError(await _mediator.Send(new GetCountriesQuery(language)));
    }
    /// <summary>
    /// Unlike the two lookups above, this one takes no language segment.
    /// </summary>
    [HttpGet("timeFormats")]
    [ProducesResponseType(200, Type = typeof(List<DisplayItemDto>))]
    [ProducesResponseType(500)]
    public async Task<ActionResult<IEnumerable<DisplayItemDto>>> GetTimeFormats()
    {
        return OkOrError(await _mediator.Send(new GetDateTimeFormatsQuery()));
    }

}
