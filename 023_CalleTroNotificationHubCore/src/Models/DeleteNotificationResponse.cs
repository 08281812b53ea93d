/*
 * Outcome for one id; result is false when nothing was deleted.
 */
namespace CalleTro.NotificationHub.Core.Models;

public record DeleteNotificationResponse(Guid id, bool result);
