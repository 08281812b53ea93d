/*
 * Holds buffer windows in milliseconds for device event changes: 100 for mobile terminals, 500 for
 * properties.
 */
namespace CalleTro.DeviceApiHub.Application.Settings;

public class DeviceEventsPipelineSettings
{
    public const string Section = "DeviceEventsPipelineSettings";
    
    public int MobileTerminalChangeBufferInMs { get; set; } = 100;
    
    public int DevicePropertyChangeBufferInMs { get; set; } = 500;
}
