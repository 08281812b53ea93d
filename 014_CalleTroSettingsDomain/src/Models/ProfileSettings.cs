/*
 * Immutable pair of profile image locations, set only through the constructor; GetDefaults gives
 * empty strings for both, so a new profile starts with empty strings rather than null.
 */
namespace CalleTro.Settings.Domain.Models
{
    public class ProfileSettings
    {
        public static ProfileSettings GetDefaults()
        {
            return new ProfileSettings(string.Empty, string.Empty);
        }

        public string ProfileImageUrl { get; }

        public string ProfileIconImageUrl { get; }

        public ProfileSettings(string profileImageUrl, string profileIconImageUrl)
        {
            ProfileImageUrl = profileImageUrl;
            ProfileIconImageUrl = profileIconImageUrl;
        }
    }
}
