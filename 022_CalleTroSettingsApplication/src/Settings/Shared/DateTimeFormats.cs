/*
 * Supplies the two supported date-time patterns, European day-first and US month-first, and
 * returns the European one as the default. Both patterns use hh, the 12-hour clock field.
 */
using CalleTro.Settings.Application.Interfaces;

namespace CalleTro.Settings.Application.Settings.Shared;

public class DateTimeFormats : IDateTimeFormats
{
    private const string StandardEuropean = "dd.MM.yyyy hh:mm:ss";
    private const string StandardUs = "MM/dd/yyyy hh:mm:ss";

    public IEnumerable<string> GetPossibleDateFormats()
    {
        return [StandardEuropean, StandardUs];
    }

    public string GetDefaultDateFormat()
    {
        return StandardEuropean;
    }
}
