/*
 * Contract for the notification store: paged reading filtered by severity and ordered by time,
 * saving with a severity, deleting chosen ids with a result for each id, and clearing everything.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Contracts.Notifications.Models;
using CalleTro.NotificationHub.Core.Enums;
using CalleTro.NotificationHub.Core.Models;

namespace CalleTro.NotificationHub.Core.Repositories;
public interface INotificationRepository
{
    PagedResult<HistoryNotificationParameters> GetNotificationsByPage(int pageNumber, int numberOfItemsPerPage, NotificationSeverity[]? severity = null, NotificationOrder? order = null);
    void Save(NotificationParameters notificationParameters, NotificationSeverity severity);
    IList<(Guid id, bool result)> Delete(Guid[] ids);
    void DeleteAll();
}
