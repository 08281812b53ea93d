/*
 * Passes through to IDateTimeFormats, which with the registered DateTimeFormats yields exactly two
 * patterns.
 */
using CalleTro.Settings.Application.Interfaces;

namespace CalleTro.Settings.Application.Settings.Services;

public class DateTimeFormatService(IDateTimeFormats dateTimeFormats) : IDateTimeFormatService
{
    public IEnumerable<string> GetDateTimeFormats()
    {
        return dateTimeFormats.GetPossibleDateFormats();
    }
}
