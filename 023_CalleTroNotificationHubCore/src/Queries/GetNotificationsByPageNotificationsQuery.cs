/*
 * Request for one page of notification history, sent through MediatR to
 * GetNotificationsByPageQueryHandler.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.NotificationHub.Core.Enums;
using CalleTro.NotificationHub.Core.Models;
using MediatR;

namespace CalleTro.NotificationHub.Core.Queries;

public class GetNotificationsByPageNotificationsQuery : IRequest<PagedResult<HistoryNotificationParameters>>
{
    private const int DefaultPageNumber = 1;
    private const int DefaultItemsPerPage = 20;
    public int PageNumber { get; }
    public int NumberOfItemsPerPage { get; }
    public NotificationSeverity[]? Severity { get; }
    public NotificationOrder? Order { get; }
    /// <summary>
    /// A missing page number or page size falls back to page 1 and 20 items; severity and order
    /// stay null, which the repository reads as no filter and newest first.
    /// </summary>
    public GetNotificationsByPageNotificationsQuery(int? pageNumber, int? numberOfItemsPerPage, NotificationSeverity[]? severity, NotificationOrder? order)
    {
        PageNumber = pageNumber ?? DefaultPageNumber;
        NumberOfItemsPerPage = numberOfItemsPerPage ?? DefaultItemsPerPage;
        Severity = severity;
        Order = order;
    }
}
