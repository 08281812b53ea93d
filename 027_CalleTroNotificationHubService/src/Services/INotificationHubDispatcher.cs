/*
 * Four entry points, one per severity, used by the consumers and the controller. The method called
 * decides both the stored and the broadcast severity.
 */
using CalleTro.Contracts.Notifications.Models;

namespace CalleTro.NotificationHub.Service.Services;

public interface INotificationHubDispatcher
{
    Task SendError(NotificationParameters parameters);
    Task SendWarning(NotificationParameters parameters);
    Task SendSuccess(NotificationParameters parameters);
    Task SendInfo(NotificationParameters parameters);
}
