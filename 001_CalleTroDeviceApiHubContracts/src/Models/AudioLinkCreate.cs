/*
 * Builds an audio link creation request from an RF channel and a mode, rejecting the Idle mode.
 * The link id may be given now or set later through SetAudioLinkId.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public record AudioLinkCreate
{
    public AudioLinkCreate(RfChannelIdentifier rfChannelIdentifier, SSCv2AudioLinkMode audioLinkMode, int? audioLinkId = null)
    {
        AudioLinkId = audioLinkId;
        RfChannelId = rfChannelIdentifier.RfChannelId;
        // Id fields are assigned before this check, but a throw here means no object is returned.
        if (audioLinkMode.Mode == SSCv2AudioLinkMode.Idle)
        {
            throw new AudioLinkModeNotSupportedException(audioLinkMode.ToString());
        }
        Mode = audioLinkMode.Mode;
    }

    [JsonPropertyName("audiolinkId")]
    public int? AudioLinkId
    {
        get;
        private set;
    }

    [JsonPropertyName("rfChannelId")]
    public int RfChannelId
    {
        get;
    }

    [JsonPropertyName("modeId")]
    public SSCv2AudioLinkMode.AudioLinkMode Mode
    {
        get;
    }

    /// <summary>
    /// Takes its id from an AudioLinkIdentifier, so a value set this way always lies between -1 and
    /// 255.
    /// </summary>
    public void SetAudioLinkId(AudioLinkIdentifier audioLinkIdentifier)
    {
        AudioLinkId = audioLinkIdentifier.AudioLinkId;
    }
}
