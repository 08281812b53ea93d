using CalleTro.NotificationHub.Service.Services;
using Microsoft.AspNetCore.SignalR;

namespace CalleTro.NotificationHub.Service;

/// <summary>
/// Represents a SignalR hub for managing notifications.
/// </summary>
/// <remarks>
/// This hub is used to send notifications to connected clients.
/// </remarks>
public class NotificationHub : Hub<INotificationHubMessages>
{
   
}
