/*
 * Builds a request to change one audio output. It holds an optional microphone audio link id,
 * three optional command mode strings, and a checked output index.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioOutputUpdate
{
    public AudioOutputUpdate(int? micAudioLinkIndex, string? commandModeAudioNetwork, string? commandModeMadi1,
        string? commandModeMadi2, int audioOutputIndex)
    {
        // Only a supplied link index is checked, against the range -1 to 255; otherwise
        // MicAudiolinkId stays null.
        if (micAudioLinkIndex.HasValue)
        {
            var audioLinkId = new AudioLinkIdentifier(micAudioLinkIndex.Value);
            MicAudiolinkId = audioLinkId.AudioLinkId;
        }

        // The three command mode strings are stored exactly as given; this constructor does no
        // mapping or checking on them.
        CommandModeAudioNetwork = commandModeAudioNetwork;
        CommandModeMadi1 = commandModeMadi1;
        CommandModeMadi2 = commandModeMadi2;

        // The output index is always checked by AudioChannelIdentifier, and its Index is
        // serialized as outputId.
        var audioChannelId = new AudioChannelIdentifier(audioOutputIndex);
        OutputId = audioChannelId.Index;
    }

    [JsonPropertyName("outputId")]
    public int OutputId
    {
        get;
    }


    [JsonPropertyName("micAudiolinkId")]
    public int? MicAudiolinkId
    {
        get;
    }

    [JsonPropertyName("commandModeAudioNetwork")]
    public string? CommandModeAudioNetwork
    {
        get;
    }

    [JsonPropertyName("commandModeMadi1")] public string? CommandModeMadi1
    {
        get;
    }

    [JsonPropertyName("commandModeMadi2")] public string? CommandModeMadi2
    {
        get;
    }
}
