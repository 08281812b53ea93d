/*
 * Each Send method first tries to store the notification with its severity. It then broadcasts it
 * to every connected client through the hub context, calling the client method of the same
 * severity. Storage failures are logged and swallowed, so a notification is still broadcast even
 * when it could not be saved. Broadcast failures propagate to the caller.
 */
using CalleTro.Contracts.Notifications.Models;
using Microsoft.AspNetCore.SignalR;
using CalleTro.NotificationHub.Core.Enums;

using Microsoft.Extensions.Logging;
using CalleTro.NotificationHub.Core.Repositories;

namespace CalleTro.NotificationHub.Service.Services;

public class NotificationHubDispatcher : INotificationHubDispatcher
{
    private readonly IHubContext<NotificationHub, INotificationHubMessages> _hubContext;
    private readonly ILogger<NotificationHubDispatcher> _logger;
    private readonly INotificationRepository _repository;

    public NotificationHubDispatcher(IHubContext<NotificationHub, INotificationHubMessages> hubContext, ILogger<NotificationHubDispatcher> logger, INotificationRepository repository)
    {
        _hubContext = hubContext;
        _logger = logger;
        _repository = repository;
    }

    public async Task SendError(NotificationParameters parameters)
    {
        // The save runs synchronously and before the broadcast. Clients only receive the
        // notification after the repository call has returned or failed.
        TrySave(parameters, NotificationSeverity.Error);
        await _hubContext.Clients.All.Error(parameters);
    }

    public async Task SendWarning(NotificationParameters parameters)
    {
        TrySave(parameters, NotificationSeverity.Warning);
        await _hubContext.Clients.All.Warning(parameters);
    }

    public async Task SendSuccess(NotificationParameters parameters)
    {
        TrySave(parameters, NotificationSeverity.Success);
        await _hubContext.Clients.All.Success(parameters);
    }

    public async Task SendInfo(NotificationParameters parameters)
    {
        TrySave(parameters, NotificationSeverity.Info);
        await _hubContext.Clients.All.Info(parameters);
    }

    private void TrySave(NotificationParameters parameters, NotificationSeverity severity)
    {
        try
        {
            _repository.Save(parameters, severity);
        }
        catch (Exception e)
        {
            // The exception is logged and not rethrown, so no caller ever sees a save failure.
            _logger.LogError(e, e.StackTrace);
        }
    }
}
