/*
 * Partial RF channel update where each setting, from frequency to startup RF state, is nullable
 * and null when omitted.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class RfChannelUpdateRequest
{
    public int? Frequency { get; set; }
    public bool? ChannelRfMute { get; set; }
    public bool? IsEnabled { get; set; }
    public string? BandwidthMode { get; set; }
    public int? TransmissionPower { get; set; }
    public string? RfStateOnStartup { get; set; }
}
