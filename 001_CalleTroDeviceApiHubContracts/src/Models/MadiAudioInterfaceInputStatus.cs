/*
 * Input status of a MADI interface: the common fields plus channels, mute and the flag for
 * fewer channels than expected.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class MadiAudioInterfaceInputStatus : AudioInterfaceInputStatus
{
    [JsonPropertyName("channels")] public int Channels { get; set; }
    [JsonPropertyName("mute")] public bool Mute { get; set; }
    [JsonPropertyName("fewerChannels")] public bool IsFewerChannels { get; set; }
}
