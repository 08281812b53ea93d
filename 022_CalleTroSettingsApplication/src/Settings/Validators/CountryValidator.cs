/*
 * Checks that a country code appears among the country names the time zone wrapper gives for a
 * supported language. Blank inputs, an unsupported language or a null name map all give false.
 */
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Wrappers;

namespace CalleTro.Settings.Application.Settings.Validators;

public class CountryValidator(ITimeZonesWrapper timeZonesWrapper, ILanguageValidator languageValidator)
    : ICountryValidator
{
    public bool IsValid(string countryCode, string languageCode)
    {
        if (string.IsNullOrWhiteSpace(countryCode)
            || string.IsNullOrWhiteSpace(languageCode)
            || !languageValidator.IsValid(languageCode))
        {
            return false;
        }

        var dictionary = timeZonesWrapper.GetCountryNames(languageCode);
        if (dictionary == null) return false;

        // Keys are compared ignoring case, so "fr" and "FR" both match the same entry.
        return dictionary.Any(x => x.Key.Equals(countryCode, StringComparison.InvariantCultureIgnoreCase));
    }
}
