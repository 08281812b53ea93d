/*
 * Reports whether a single date-time format string is acceptable.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface IDateTimeFormatValidator
{
    bool IsValid(string dateTimeFormat);
}
