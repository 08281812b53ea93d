/*
 * Supplies the list of date-time format strings that can be offered.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface IDateTimeFormatService
{
    IEnumerable<string> GetDateTimeFormats();
}
