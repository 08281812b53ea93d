/*
 * Client methods the typed SignalR hub calls. Each method name is the event name that connected
 * clients must listen for.
 */
using CalleTro.Contracts.Notifications.Models;

namespace CalleTro.NotificationHub.Service.Services;

public interface INotificationHubMessages
{
    Task Error(NotificationParameters parameters);
    Task Warning(NotificationParameters parameters);
    Task Success(NotificationParameters parameters);
    Task Info(NotificationParameters parameters);
}
