/*
 * Tag names Software and Hardware; the stored tags themselves are plain strings.
 */
namespace CalleTro.NotificationHub.Core.Enums;

public enum NotificationTags
{
    Software,
    Hardware
}
