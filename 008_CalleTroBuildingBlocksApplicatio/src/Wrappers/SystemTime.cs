/*
 * Gives a replaceable clock: SetDateTime freezes Now at a fixed value until ResetDateTime restores
 * local time, process-wide since the state is static.
 */
namespace CalleTro.BuildingBlocks.Application.Wrappers;

public static class SystemTime
{
    private static Func<DateTime> _now = () => DateTime.Now;
    public static DateTime Now => _now();

    public static void SetDateTime(DateTime dateTimeNow)
    {
        _now = () => dateTimeNow;
    }

    public static void ResetDateTime()
    {
        _now = () => DateTime.Now;
    }
}
