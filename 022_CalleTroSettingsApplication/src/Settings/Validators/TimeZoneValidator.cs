/*
 * Accepts a time zone id only when the id and the language are non-blank, the language is
 * supported, and the wrapper returns a non-blank display name for that id in that language.
 */
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Wrappers;

namespace CalleTro.Settings.Application.Settings.Validators;

public class TimeZoneValidator(ITimeZonesWrapper timeZonesWrapper, ILanguageValidator languageValidator)
    : ITimeZoneValidator
{
    public bool IsValid(string timeZoneId, string languageCode)
    {
        if (string.IsNullOrWhiteSpace(timeZoneId)
            || string.IsNullOrWhiteSpace(languageCode)
            || !languageValidator.IsValid(languageCode))
        {
            return false;
        }

        var timeZoneDisplayName = timeZonesWrapper.GetDisplayNameForTimeZone(timeZoneId, languageCode);

        // A null, empty or whitespace display name is taken to mean the id is unknown for that
        // language.
        return !string.IsNullOrWhiteSpace(timeZoneDisplayName);
    }
}
