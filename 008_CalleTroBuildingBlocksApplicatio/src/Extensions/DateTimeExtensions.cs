/*
 * Converts DateTime values to Unix epoch seconds or milliseconds, mapping the default DateTime to
 * 0.
 */
namespace CalleTro.BuildingBlocks.Application.Extensions;

public static class DateTimeExtensions
{
    public static long ToUnixSeconds(this DateTime dateTime)
    {
        if (dateTime == new DateTime())
        {
            return 0L;
        }

        // DateTimeOffset takes the offset from Kind: Utc uses zero, Local and Unspecified use the
        // local zone.
        return new DateTimeOffset(dateTime).ToUnixTimeSeconds();
    }

    public static long ToUnixMilliseconds(this DateTime dateTime)
    {
        if (dateTime == new DateTime())
        {
            return 0L;
        }

        return new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
    }
}
