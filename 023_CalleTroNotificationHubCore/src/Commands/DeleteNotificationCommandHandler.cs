/*
 * Deletes the requested ids through the repository and turns each tuple into a
 * DeleteNotificationResponse, keeping the order of the given ids. The work runs synchronously
 * before the completed task is returned.
 */
using CalleTro.NotificationHub.Core.Models;
using CalleTro.NotificationHub.Core.Repositories;
using MediatR;

namespace CalleTro.NotificationHub.Core.Commands;
public class DeleteNotificationCommandHandler : IRequestHandler<DeleteNotificationCommand, List<DeleteNotificationResponse>>
{
    private readonly INotificationRepository _notificationRepository;

    public DeleteNotificationCommandHandler(INotificationRepository notificationRepository)
    {
        _notificationRepository = notificationRepository;
    }

    public Task<List<DeleteNotificationResponse>> Handle(DeleteNotificationCommand request, CancellationToken cancellationToken)
    {
        return Task.FromResult(_notificationRepository.Delete(request.Ids).Select(item => new DeleteNotificationResponse(item.id, item.result)).ToList());
    }
}
