/*
 * Settings section that a stored record belongs to; None is zero, the value of an unset field.
 * The handlers name each section by a second name too: each pair shares one value.
 */
namespace CalleTro.Settings.Domain.Enums
{
    public enum ApplicationType
    {
        None = 0,
        Notifications = 1,
        General = 2,
        Profile = 3,
        NotificationSettings = Notifications,
        GeneralSettings = General,
        Desktop = General,
        ProfileSettings = Profile
    }
}
