namespace CalleTro.SSCv2.Settings;

/// <summary>
/// Represents the configuration settings for the connection to the devices.
/// </summary>
public class DeviceConnectionSettings
{
    /// <summary>
    /// Returns the section name used in the application configuration for DeviceConnectionSettings.
    /// </summary>
    public const string SectionName = "DeviceConnectionSettings";

    /// <summary>
    /// Gets or sets the HTTPS port of the devices.
    /// </summary>
    public int Port { get; set; } = 443;
}
