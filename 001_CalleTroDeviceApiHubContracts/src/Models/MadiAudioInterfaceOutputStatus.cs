/*
 * Output status of a MADI interface: the common fields plus channels and mute.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class MadiAudioInterfaceOutputStatus : AudioInterfaceOutputStatus
{
    [JsonPropertyName("channels")] public int Channels { get; set; }
    [JsonPropertyName("mute")] public bool Mute { get; set; }
}
