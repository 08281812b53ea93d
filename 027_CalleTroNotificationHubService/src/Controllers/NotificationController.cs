/*
 * Offers HTTP endpoints for reading, deleting and pushing notifications. GET builds a paging query
 * and DELETE builds a delete command; both go through MediatR, and their results are returned as
 * 200. POST send/{severity} validates the body and then calls the dispatcher method matching the
 * route segment.
 */
using CalleTro.NotificationHub.Service.Services;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Contracts.Notifications.Models;
using CalleTro.NotificationHub.Core.Enums;
using CalleTro.NotificationHub.Core.Queries;
using CalleTro.NotificationHub.Core.Commands;
using CalleTro.NotificationHub.Core.Models;

namespace CalleTro.NotificationHub.Service.Controllers;

[ApiController]
[Route("api/[module]/[controller]")]
public class NotificationController : ControllerBase
{
    private readonly INotificationHubDispatcher _hubDispatcher;
    private readonly IMediator _mediator;

    public NotificationController(INotificationHubDispatcher hubDispatcher, IMediator mediator)
    {
        _hubDispatcher = hubDispatcher;
        _mediator = mediator;
    }

    [HttpGet]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(PagedResult<HistoryNotificationParameters>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> GetNotifications([FromQuery] int? page, [FromQuery] int? size, [FromQuery] NotificationSeverity[] severity, [FromQuery] NotificationOrder? order = NotificationOrder.NewestFirst)
    {
        // Page, size and severity are passed through unchecked, so null page or size and an empty
        // severity array are left to the query handler. Order falls back to NewestFirst when it is
        // absent from the query string.
        var notifications = await _mediator.Send(new GetNotificationsByPageNotificationsQuery(page, size, severity, order));
        return Ok(notifications);
    }

    [HttpDelete]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseResult<IList<DeleteNotificationResponse>>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError)]
    public async Task<IActionResult> DeleteNotifications([FromQuery] Guid[] ids)
    {
        // Even an empty ids array is sent as a command. Whatever the handler returns is wrapped in
        // a 200 response.
        var notifications = await _mediator.Send(new DeleteNotificationCommand(ids));
        return Ok(notifications);
    }

    [HttpPost]
    [Route("send/{severity}")]
    public async Task<IActionResult> Send([FromRoute] string severity, [FromBody] NotificationParameters parameters)
    {
        // TryValidateModel runs validation on the bound body. If it fails, the response is a bare
        // 400 with no error details.
        if (!TryValidateModel(parameters))
        {
            return BadRequest();
        }

        try
        {
            // Matching is exact and case-sensitive, so "Warning" or "ERROR" fall through to the
            // default case and get a 400.
            switch (severity)
            {
                case "warning":
                    await _hubDispatcher.SendWarning(parameters);
                    break;
                case "success":
                    await _hubDispatcher.SendSuccess(parameters);
                    break;
                case "info":
                    await _hubDispatcher.SendInfo(parameters);
                    break;
                case "error":
                    await _hubDispatcher.SendError(parameters);
                    break;
                default:
                    return BadRequest("unknown severity level");
            }

            return Ok();
        }
        catch (Exception)
        {
            // Any exception thrown during dispatch becomes a bare 500 and is not logged here. Save
            // failures are already caught inside the dispatcher, so this mostly covers broadcast
            // failures.
            return StatusCode(StatusCodes.Status500InternalServerError);
        }
    }
}
