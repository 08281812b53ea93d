/*
 * Mobile terminal as the UI receives it; filled by MobileTerminalDto.ToDpcDto.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Dpc;

/// <summary>
/// The properties are plain and settable, with no logic. Nullable ones can stay null. Value-type
/// ones without '?', such as Connected, the battery and update fields, read 0 or false when never
/// set, so an unset value looks like a real zero.
/// </summary>
public class DpcMobileTerminalDto
{
    public int MobileTerminalId { get; set; }
    public int? Uid { get; set; }
    public string? Name { get; set; }
    public string? Serial { get; set; }
    public string? FccId { get; set; }
    public string? FrequencyRange { get; set; }
    public string? Type { get; set; }
    public bool Connected { get; set; }
    public DateTimeOffset? LastConnected { get; set; }
    public int? RfChannel { get; set; }
    /// <summary>
    /// This is a plain int, so an unset link reads 0 here, whereas RfChannel above can be null.
    /// </summary>
    public int MicAudioLink { get; set; }
    public int IemAudioLink { get; set; }
    public bool HeadphonePlugged { get; set; }
    /// <summary>
    /// The volume is a nullable double, unlike the float bounds HeadphoneVolumeMin and
    /// HeadphoneVolumeMax beside it. When the volume is null, those bounds still hold whatever was
    /// set, or 0.
    /// </summary>
    public double? HeadphoneVolume { get; set; }
    public float HeadphoneVolumeMin { get; set; }
    public float HeadphoneVolumeMax { get; set; }
    public int? HeadphoneBalance { get; set; }
    public bool Identify { get; set; }
    public bool ReverseIdentify { get; set; }
    public int BatteryFillLevel { get; set; }
    public int BatteryRuntime { get; set; }
    public string? Version { get; set; }
    public bool VersionMismatch { get; set; }
    public bool SwUpdatePossible { get; set; }
    public int SwUpdateProgress { get; set; }
    public string? State { get; set; }
    public int? MicPreampGain { get; set; }
    public int? MicLowCut { get; set; }
    public int? IemLqi { get; set; }
    public int? MicLqi { get; set; }
    public MicLineSelection? MicLineSelection { get; set; }
    public string? MicLineSelectionAutoValue { get; set; }
    public bool MicTestToneEnabled { get; set; }
    public int MicTestToneLevel { get; set; }
    public string? CableEmulation { get; set; }
    public string? Interference { get; set; }
}
