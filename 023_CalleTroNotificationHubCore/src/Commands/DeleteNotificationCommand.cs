/*
 * Request carrying the ids to delete, handled by DeleteNotificationCommandHandler.
 */
using CalleTro.NotificationHub.Core.Models;
using MediatR;

namespace CalleTro.NotificationHub.Core.Commands;

public class DeleteNotificationCommand : IRequest<List<DeleteNotificationResponse>>
{
    public Guid[] Ids { get; }

    public DeleteNotificationCommand(Guid[] ids)
    {
        Ids = ids;
    }
}
