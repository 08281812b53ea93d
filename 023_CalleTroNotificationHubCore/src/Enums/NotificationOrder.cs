/*
 * Sort direction by timestamp: Asc is oldest first, Desc (also named NewestFirst) is newest first.
 */
namespace CalleTro.NotificationHub.Core.Enums;

public enum NotificationOrder
{
    Asc,
    Desc,
    NewestFirst = Desc
}
