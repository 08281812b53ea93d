/*
 * RF channel as the UI receives it.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

/// <summary>
/// Every field but RfChannelId and IsEnabled is nullable, so they can stay unset. An unset
/// IsEnabled reads false.
/// </summary>
public class RfChannelDto
{
    public int RfChannelId { get; set; }
    public bool IsEnabled { get; set; }
    public long? Frequency { get; set; }
    public string? BandwidthMode { get; set; }
    public bool? RfMute { get; set; }
    public int? TransmissionPower { get; set; }
    public string? RfStateOnStartup { get; set; }
}
