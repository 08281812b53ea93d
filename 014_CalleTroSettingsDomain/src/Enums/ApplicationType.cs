/*
 * Settings section that a stored record belongs to; None is zero, the value of an unset field.
 */
namespace CalleTro.Settings.Domain.Enums
{
    public enum ApplicationType
    {
        None = 0,
        Notifications = 1,
        General = 2,
        Profile = 3
    }
}
