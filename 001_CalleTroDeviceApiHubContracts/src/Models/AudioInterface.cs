/*
 * Holds the nullable input and output status of a non-MADI audio interface for JSON.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioInterface
{
    [JsonPropertyName("inputStatus")]
    public AudioInterfaceInputStatus? InputStatus { get; set; }

    [JsonPropertyName("outputStatus")]
    public AudioInterfaceOutputStatus? OutputStatus { get; set; }
}
