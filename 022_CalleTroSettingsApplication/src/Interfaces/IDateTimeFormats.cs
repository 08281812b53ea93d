/*
 * Supplies the possible date formats and the one default format.
 */
namespace CalleTro.Settings.Application.Interfaces;

public interface IDateTimeFormats
{
    IEnumerable<string> GetPossibleDateFormats();
    string GetDefaultDateFormat();
}
