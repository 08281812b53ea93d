/*
 * Checks whether a country code is valid together with a language code.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface ICountryValidator
{
    bool IsValid(string countryCode, string languageCode);
}
