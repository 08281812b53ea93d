/*
 * Always reports "en" as the UI language, whatever the machine's culture is.
 */
using CalleTro.Settings.Application.Interfaces;

namespace CalleTro.Settings.Application.Settings.Shared;

public class CultureInfoWrapper : ICultureInfoWrapper
{
    public string UITwoLetterISOLanguageName => "en";
}
