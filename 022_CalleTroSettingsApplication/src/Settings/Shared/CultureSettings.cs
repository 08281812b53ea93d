/*
 * Holds two shared constants: an English language code and a default country code.
 */
namespace CalleTro.Settings.Application.Settings.Shared;

public static class CultureSettings
{
    public const string EnglishLanguageCode = "en";
    public const string DefaultCountryCode = "de";
}
