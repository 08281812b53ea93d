/*
 * MADI input/output status with an added serialized module type string.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class MadiAudioInterface: MadiInOutInterface
{
    [JsonPropertyName("moduleType")]
    public string? ModuleType { get; set; }
}
