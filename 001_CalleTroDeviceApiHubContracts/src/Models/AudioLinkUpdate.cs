/*
 * Builds an audio link update from a mode and an id, checking the id range and rejecting the Idle
 * mode.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioLinkUpdate
{
    public AudioLinkUpdate(SSCv2AudioLinkMode.AudioLinkMode mode, int audiolinkId)
    {
        // The id is checked first, so a bad id throws before the mode is ever examined.
        var audioLinkIdModel = new AudioLinkIdentifier(audiolinkId);
        AudiolinkId = audioLinkIdModel.AudioLinkId;

        var audioLinkModeModel = new SSCv2AudioLinkMode(mode);
        // The mode is wrapped in SSCv2AudioLinkMode so it can be compared with Idle and formatted
        // for the error message.
        if (audioLinkModeModel.Mode == SSCv2AudioLinkMode.Idle)
        {
            throw new AudioLinkModeNotSupportedException(audioLinkModeModel.ToString());
        }

        Mode = audioLinkModeModel.Mode;
    }

    [JsonPropertyName("modeId")]
    public SSCv2AudioLinkMode.AudioLinkMode Mode
    {
        get;
    }

    [JsonPropertyName("audiolinkId")]
    public int AudiolinkId
    {
        get;
    }
}
