/*
 * Gives this process one identifier: the OS user name plus a GUID created once per process.
 */
namespace CalleTro.DeviceApiHub.UsageMark.Services;

public static class UsageMarkIdentifier
{
    private static readonly string _guid = Guid.NewGuid().ToString();

    public static string UsedBy => Environment.UserName + "-" + _guid;
    public static string Empty => string.Empty;
}
