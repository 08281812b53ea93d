/*
 * Clock and sample-rate output status of an audio interface, mapped to the device's JSON names.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioInterfaceOutputStatus
{
    [JsonPropertyName("clockSource")] public string? ClockSource { get; set; }

    /// <summary>
    /// Read from the JSON key clockSourceStatus.
    /// </summary>
    [JsonPropertyName("clockSourceStatus")]
    public string? Status { get; set; }

    [JsonPropertyName("fallbackToInternalClockActive")]
    public bool IsFallback { get; set; }

    /// <summary>
    /// Sample rate in hertz.
    /// </summary>
    [JsonPropertyName("sampleRateHz")] public int SampleRate { get; set; }
}
