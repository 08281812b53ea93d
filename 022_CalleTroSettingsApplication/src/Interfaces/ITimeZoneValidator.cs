/*
 * Checks whether a time zone id is valid for a language code.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface ITimeZoneValidator
{
    bool IsValid(string timeZoneId, string languageCode);
}
