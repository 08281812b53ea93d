/*
 * Audio input update keyed by a required index; the link, name and source stay null when omitted.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class AudioInputUpdateRequest
{
    public required int Index { get; set; }
    public int? IemAudioLink { get; set; }
    public string? Name { get; set; }
    public AudioChannelSource? Source { get; set; }
}
