/*
 * Status of the clock input of an audio interface, mapped to the device's JSON names.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioInterfaceClockStatus
{
    [JsonPropertyName("status")] public string? Status { get; set; }
    [JsonPropertyName("sampleRate")] public double? SampleRate { get; set; }
    [JsonPropertyName("sampleRateSupported")] public bool SampleRateSupported { get; set; }
}
