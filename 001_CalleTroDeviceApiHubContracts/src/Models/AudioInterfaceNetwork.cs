/*
 * Status of the audio network interface, mapped to the device's JSON names.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioInterfaceNetwork
{
    [JsonPropertyName("audioNetworkType")] public string? AudioNetworkType { get; set; }
    [JsonPropertyName("status")] public string? Status { get; set; }
    [JsonPropertyName("sampleRate")] public int SampleRate { get; set; }
    [JsonPropertyName("mute")] public bool Mute { get; set; }
}
