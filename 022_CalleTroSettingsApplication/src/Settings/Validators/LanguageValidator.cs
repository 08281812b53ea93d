/*
 * Accepts a code from a fixed list of six languages, ignoring case, so "EN" passes. A null code is
 * also accepted, while an empty string is not.
 */
using CalleTro.Settings.Application.Interfaces;

namespace CalleTro.Settings.Application.Settings.Validators;

public class LanguageValidator : ILanguageValidator
{
    private readonly string[] _availableLanguages = { "en", "fr", "es", "de", "pt", "zh" };

    public bool IsValid(string languageCode)
    {
        return languageCode == null || _availableLanguages.Contains(languageCode.ToLowerInvariant());
    }
}
