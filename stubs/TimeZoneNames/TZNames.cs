// Stand-in for the TimeZoneNames package, which no registry here serves. It holds only the four
// members the settings module calls, computed from data on the machine: the zones of each country
// from NodaTime's tzdb zone locations, the country names in the asked language from the ICU data
// behind RegionInfo/CultureInfo, and each zone's UTC offset from TimeZoneInfo. TimeZoneInfo names a
// zone only in the language the process started with, so a zone's name here is its offset, its
// country in the asked language and its city from the tzdb id, e.g. "(UTC+01:00) Allemagne (Berlin)".
using System.Collections.Concurrent;
using System.Globalization;
using NodaTime.TimeZones;

namespace TimeZoneNames;

public static class TZNames
{
    private static readonly IList<TzdbZoneLocation> Locations = TzdbDateTimeZoneSource.Default.ZoneLocations!;
    private static readonly ConcurrentDictionary<string, IDictionary<string, string>> CountryNames = new();
    private static readonly ConcurrentDictionary<string, IDictionary<string, string>> ZoneNames = new();

    /// <summary>Zone id (IANA) to display name in the language, ordered by UTC offset, then name.</summary>
    public static IDictionary<string, string> GetDisplayNames(string languageCode, bool useIanaZoneIds = false)
    {
        return ZoneNames.GetOrAdd(languageCode.ToLowerInvariant(), language =>
        {
            var countries = GetCountryNames(language);
            var comparer = StringComparer.Create(CultureInfo.GetCultureInfo(language), false);
            return Locations
                .Select(location => (location.ZoneId, TimeZoneInfo.FindSystemTimeZoneById(location.ZoneId).BaseUtcOffset,
                    Name: $"{countries[location.CountryCode]} ({location.ZoneId[(location.ZoneId.LastIndexOf('/') + 1)..].Replace('_', ' ')})"))
                .OrderBy(zone => zone.BaseUtcOffset).ThenBy(zone => zone.Name, comparer)
                .ToDictionary(zone => zone.ZoneId, zone => $"(UTC{(zone.BaseUtcOffset < TimeSpan.Zero ? "-" : "+")}{zone.BaseUtcOffset:hh\\:mm}) {zone.Name}");
        });
    }

    /// <summary>The zone ids of a country (ISO 3166 two-letter code, any case), in tzdb order.</summary>
    public static string[] GetTimeZoneIdsForCountry(string countryCode)
    {
        return Locations.Where(location => location.CountryCode.Equals(countryCode, StringComparison.OrdinalIgnoreCase))
            .Select(location => location.ZoneId).ToArray();
    }

    /// <summary>Country code (upper case) to the country's name in the language, ordered by name.</summary>
    public static IDictionary<string, string> GetCountryNames(string languageCode)
    {
        return CountryNames.GetOrAdd(languageCode.ToLowerInvariant(), language =>
        {
            var comparer = StringComparer.Create(CultureInfo.GetCultureInfo(language), false);
            // The parent of the language's specific culture keeps its script (zh-CN's is zh-Hans), so
            // every name comes in one script whatever script the country itself writes.
            var culture = CultureInfo.CreateSpecificCulture(language).Parent.Name;
            return Locations.Select(location => location.CountryCode).Distinct()
                .Select(code => (Code: code, Name: new RegionInfo($"{culture}-{code}").NativeName))
                .OrderBy(country => country.Name, comparer)
                .ToDictionary(country => country.Code, country => country.Name);
        });
    }

    /// <summary>The zone's display name in the language, or null when the id names no zone of a country.</summary>
    public static string? GetDisplayNameForTimeZone(string timeZoneId, string languageCode)
    {
        return GetDisplayNames(languageCode, true).TryGetValue(timeZoneId, out var name) ? name : null;
    }
}
