/*
 * Usage mark options, bound from the configuration section named after this class.
 */
namespace CalleTro.DeviceApiHub.UsageMark.Settings;

public class UsageMarkSettings
{
    public const string Section = nameof(UsageMarkSettings);
    public int ResetInterval { get; set; }
    public int ResetIntervalJitter { get; set; }
}
