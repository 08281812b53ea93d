namespace CalleTro.SSCv2.Settings;

/// <summary>
/// Represents the configuration settings for application configuration.
/// </summary>
public class WakeUpDetectionSettings
{
    /// <summary>
    /// Returns the section name used in the application configuration for WakeUpDetectionSettings.
    /// </summary>
    public const string SectionName = "WakeUpDetectionSettings";

    /// <summary>
    /// Gets or sets the WakeUp check interval in seconds.
    /// </summary>
    public int WakeUpCheckIntervalInSeconds { get; set; } = 15;

    /// <summary>
    /// Gets or sets the WakeUp check trigger offset in seconds.
    /// </summary>
    public int WakeUpCheckTriggerOffSetInSeconds { get; set; } = 30;
}
