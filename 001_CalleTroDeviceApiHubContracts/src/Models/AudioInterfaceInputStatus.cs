/*
 * Input status of an audio interface, mapped to the device's JSON names.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioInterfaceInputStatus
{
    [JsonPropertyName("status")] public string? Status { get; set; }

    /// <summary>
    /// Sample rate in hertz.
    /// </summary>
    [JsonPropertyName("sampleRateHz")] public int SampleRate { get; set; }
}
