/*
 * Accepts a date-time format only when it is non-blank and appears in the list returned by the
 * format service.
 */
using CalleTro.Settings.Application.Interfaces;

namespace CalleTro.Settings.Application.Settings.Validators;

public class DateTimeFormatValidator : IDateTimeFormatValidator
{
    private readonly IDateTimeFormatService _dateTimeFormatService;

    public DateTimeFormatValidator(IDateTimeFormatService dateTimeFormatService)
    {
        _dateTimeFormatService = dateTimeFormatService;
    }
    public bool IsValid(string dateTimeFormat)
    {
        if (string.IsNullOrWhiteSpace(dateTimeFormat))
        {
            return false;
        }

        // ToList reads the service's sequence once, so Exists can search it, and a null sequence
        // stays null for the check below.
        var possibleFormats = _dateTimeFormatService.GetDateTimeFormats()?.ToList();
        if (possibleFormats == null)
        {
            return false;
        }

        // The comparison is ordinal and case-sensitive, so "dd/MM/yyyy" and "DD/MM/YYYY" count as
        // different formats.
        return possibleFormats.Exists(x => x.Equals(dateTimeFormat, StringComparison.Ordinal));
    }
}
