/*
 * UseSimulator stays false when the configuration section omits it.
 */
namespace CalleTro.DeviceApiHub.Shared.Settings;

public class DeviceSimulatorSettings
{
    public const string Section = "DeviceSimulatorSettings";

    public bool UseSimulator { get; set; }
}
