/*
 * Stored by name, so renaming a member breaks filtering of existing records.
 */
namespace CalleTro.NotificationHub.Core.Enums
{
    public enum NotificationSeverity
    {
        Info,
        Warning,
        Error,
        Success
    }
}
