/*
 * Answers the page query by passing its values straight to the repository. The repository call is
 * synchronous and finishes on the calling thread before the completed task is awaited, and the
 * cancellation token is not used.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.NotificationHub.Core.Models;
using CalleTro.NotificationHub.Core.Repositories;
using MediatR;

namespace CalleTro.NotificationHub.Core.Queries;

public class GetNotificationsByPageQueryHandler : IRequestHandler<GetNotificationsByPageNotificationsQuery, PagedResult<HistoryNotificationParameters>>
{
    private readonly INotificationRepository _repository;

    public GetNotificationsByPageQueryHandler(INotificationRepository repository)
    {
        _repository = repository;
    }

    public async Task<PagedResult<HistoryNotificationParameters>> Handle(GetNotificationsByPageNotificationsQuery request, CancellationToken cancellationToken)
    {
        return await Task.FromResult(_repository.GetNotificationsByPage(request.PageNumber, request.NumberOfItemsPerPage, request.Severity, request.Order));
    }
}
