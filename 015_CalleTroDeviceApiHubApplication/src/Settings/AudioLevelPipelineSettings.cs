/*
 * Holds audio level pipeline timings in milliseconds, bound from AudioLevelPipelineSettings,
 * defaulting to 150 and 100.
 */
namespace CalleTro.DeviceApiHub.Application.Settings;

public class AudioLevelPipelineSettings
{
    public const string Section = "AudioLevelPipelineSettings";
    
    public int DownSampleRateInMs { get; set; } = 150;
    
    public int MessageBufferInMs { get; set; } = 100;
}
