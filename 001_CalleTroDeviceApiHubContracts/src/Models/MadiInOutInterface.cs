/*
 * Holds the nullable input and output status of a MADI interface for JSON serialization.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class MadiInOutInterface
{
    [JsonPropertyName("inputStatus")]
    public MadiAudioInterfaceInputStatus? InputStatus { get; set; }

    [JsonPropertyName("outputStatus")]
    public MadiAudioInterfaceOutputStatus? OutputStatus { get; set; }
}
