/*
 * Wraps an audio link mode and gives it a display name from a static lookup. Raw integers are
 * checked against the enum's defined members, and an undefined number throws
 * InvalidAudioLinkException. Passing an enum value directly skips that check. Static helpers sort
 * modes into mono and stereo by looking them up in fixed arrays. Idle is in neither group, so both
 * IsMono and IsStereo return false for it.
 */
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public record SSCv2AudioLinkMode
{
    private readonly AudioLinkMode _mode;

    /// <summary>
    /// Every enum member has an entry, so lookups for validated modes always succeed. EmptyMono and
    /// EmptyStereo both render as "EMPTY", so the display name alone cannot tell them apart.
    /// </summary>
    private static readonly Dictionary<AudioLinkMode, string> _mapping = new()
    {
        { AudioLinkMode.Idle, "IDLE" },
        { AudioLinkMode.MaxRange, "MAX Range" },
        { AudioLinkMode.MaxLinkDensity, "MAX Link Density" },
        { AudioLinkMode.LiveLinkDensity, "LIVE Link Density" },
        { AudioLinkMode.Live, "LIVE" },
        { AudioLinkMode.LiveLowLatency, "LIVE Low Latency" },
        { AudioLinkMode.LiveLinkDensityStereo, "LIVE Link Density Stereo" },
        { AudioLinkMode.LiveStereo, "LIVE Stereo" },
        { AudioLinkMode.LiveLowLatencyStereo, "LIVE Low Latency Stereo" },
        { AudioLinkMode.LiveUltraLowLatencyStereo, "LIVE Ultra Low Latency Stereo" },
        { AudioLinkMode.Raw, "RAW" },
        { AudioLinkMode.RawLowLatency, "RAW Low Latency" },
        { AudioLinkMode.EmptyMono, "EMPTY" },
        { AudioLinkMode.EmptyStereo, "EMPTY" }
    };

    /// <summary>
    /// Builds a new stereo array on each call and scans it linearly.
    /// </summary>
    public static bool IsStereo(AudioLinkMode mode)
    {
        return Array.Exists(GetStereoModes(), x => x == mode);
    }

    public static bool IsMono(AudioLinkMode mode)
    {
        return Array.Exists(GetMonoModes(), x => x == mode);
    }

    public static AudioLinkMode Idle => AudioLinkMode.Idle;

    public enum AudioLinkMode
    {
        Idle,
        MaxRange,
        MaxLinkDensity,
        LiveLinkDensity,
        Live,
        LiveLowLatency,
        LiveLinkDensityStereo,
        LiveStereo,
        LiveLowLatencyStereo,
        LiveUltraLowLatencyStereo,
        Raw,
        RawLowLatency,
        /// <summary>
        /// The explicit values 1001 and 1002 leave a gap after RawLowLatency (11). Integers 12
        /// through 1000 are therefore undefined and rejected by the int constructor.
        /// </summary>
        EmptyMono = 1001,
        EmptyStereo = 1002,
        // The names the audio link infos give the same modes.
        StereoSMuAndLowDelayHBwUhBQuality = MaxRange,
        StereoNonSMuChurchAndBalancedHigherLatencyBestRfRangeAndPower = MaxLinkDensity,
        StereoSMuAndMidDelayLBw = LiveLinkDensity,
        StereoSMuAndMidDelayHBw = Live,
        MonoSMuAndMidDelayHBw = LiveLowLatency,
        Stereo = LiveLinkDensityStereo,
        StereoSMuAndMidDelayHBwThreeD = LiveStereo,
        StereoSMuAndMidDelayHBwThreeDHeadTracking = LiveLowLatencyStereo,
        StereoSMuAndMidDelayHBwStereoPcmHw = LiveUltraLowLatencyStereo,
        MonoSMuAndMidDelayHBwStereoPcmHw = Raw,
        MonoSMuAndMidDelayHBwStereoPcmHwLo = RawLowLatency,
        Voice = EmptyMono,
        VoiceIem = EmptyStereo
    }

    /// <summary>
    /// Returns a new array on every call, so a caller can change its copy without affecting the
    /// groupings seen by others.
    /// </summary>
    public static AudioLinkMode[] GetMonoModes()
    {
        return new AudioLinkMode[]
        {
            AudioLinkMode.MaxRange,
            AudioLinkMode.MaxLinkDensity,
            AudioLinkMode.LiveLinkDensity,
            AudioLinkMode.Live,
            AudioLinkMode.LiveLowLatency,
            AudioLinkMode.Raw,
            AudioLinkMode.RawLowLatency,
            AudioLinkMode.EmptyMono
        };
    }

    public static AudioLinkMode[] GetStereoModes()
    {
        return new AudioLinkMode[]
        {
            AudioLinkMode.LiveLinkDensityStereo,
            AudioLinkMode.LiveStereo,
            AudioLinkMode.LiveLowLatencyStereo,
            AudioLinkMode.LiveUltraLowLatencyStereo,
            AudioLinkMode.EmptyStereo
        };
    }

    public SSCv2AudioLinkMode(AudioLinkMode mode)
    {
        _mode = mode;
    }

    public AudioLinkMode Mode => _mode;

    public SSCv2AudioLinkMode(int modeNumber)
    {
        // Enum.IsDefined checks against the declared members. For example, 1002 passes and becomes
        // EmptyStereo, while 12 throws with the message "Invalid audio link mode 12".
        if (!Enum.IsDefined(typeof(AudioLinkMode), modeNumber)) throw new InvalidAudioLinkException(modeNumber);
        _mode = (AudioLinkMode)modeNumber;
    }

    public override string ToString()
    {
        return _mapping[Mode];
    }
}
