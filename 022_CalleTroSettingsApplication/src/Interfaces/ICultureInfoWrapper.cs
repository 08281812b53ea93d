/*
 * Exposes the two-letter ISO name of the current UI language.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface ICultureInfoWrapper
{
    string UITwoLetterISOLanguageName { get; }
}
