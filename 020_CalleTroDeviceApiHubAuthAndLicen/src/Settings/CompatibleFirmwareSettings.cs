/*
 * Holds the configuration section name and its Schema key for compatible firmware settings.
 */
namespace CalleTro.DeviceApiHub.AuthAndLicensing.Settings;

public static class CompatibleFirmwareSettings
{
    public const string Section = "CompatibleFirmwareSettings";
    public const string Schema = "Schema";
}
