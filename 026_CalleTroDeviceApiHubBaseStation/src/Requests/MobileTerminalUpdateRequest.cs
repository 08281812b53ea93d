/*
 * Partial update for a mobile terminal: every property is nullable, so a body may carry any subset
 * of name, RF channel, audio links, identify flag, headphone and microphone settings, and each
 * absent one deserializes as null.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class MobileTerminalUpdateRequest
{
    public string? Name { get; set; }
    public int? RfChannel { get; set; }
    public int? MicAudioLink { get; set; }
    public int? IemAudioLink { get; set; }
    public bool? Identify { get; set; }
    public double? HeadphoneVolume { get; set; }
    public float? HeadphoneVolumeMin { get; set; }
    public float? HeadphoneVolumeMax { get; set; }
    public int? HeadphoneBalance { get; set; }
    public int? MicPreampGain { get; set; }
    public int? MicLowCut { get; set; }
    public MicLineSelection? MicLineSelection { get; set; }
    public bool? MicTestToneEnabled { get; set; }
    public int? MicTestToneLevel { get; set; }
    public string? CableEmulation { get; set; }
}
