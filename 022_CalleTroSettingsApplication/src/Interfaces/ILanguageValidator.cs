/*
 * Reports whether a single language code is valid.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface ILanguageValidator
{
    bool IsValid(string languageCode);
}
