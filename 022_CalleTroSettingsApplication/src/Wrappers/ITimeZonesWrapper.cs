using CalleTro.Settings.Application.Interfaces;

namespace CalleTro.Settings.Application.Wrappers;

/// <summary>
/// Looks up time zone display names, per-country time zone ids, and country names for a language.
/// </summary>
public interface ITimeZonesWrapper
{
    IDictionary<string, string> GetDisplayNames(string languageCode);
    string[] GetTimeZoneIdsForCountry(string countryCode);
    IDictionary<string, string> GetCountryNames(string languageCode);
    string GetDisplayNameForTimeZone(string timeZoneId, string languageCode);
}
