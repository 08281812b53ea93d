/*
 * Forwards each call unchanged to the static TZNames methods of the TimeZoneNames library,
 * exposing them through an instance interface.
 */
using TimeZoneNames;

namespace CalleTro.Settings.Application.Wrappers;

public class TimeZonesWrapper : ITimeZonesWrapper
{
    public IDictionary<string, string> GetDisplayNames(string languageCode)
    {
        // Passing true requests names keyed by IANA zone ids instead of Windows ids.
        return TZNames.GetDisplayNames(languageCode, true);
    }

    public string[] GetTimeZoneIdsForCountry(string countryCode)
    {
        return TZNames.GetTimeZoneIdsForCountry(countryCode);
    }

    public IDictionary<string, string> GetCountryNames(string languageCode)
    {
        return TZNames.GetCountryNames(languageCode);
    }

    public string GetDisplayNameForTimeZone(string timeZoneId, string languageCode)
    {
        return TZNames.GetDisplayNameForTimeZone(timeZoneId, languageCode);
    }
}
