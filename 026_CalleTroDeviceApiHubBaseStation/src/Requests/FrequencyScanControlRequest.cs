using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Requests;

/// <summary>
/// Represents a request to control the frequency scan parameters.
/// </summary>
public class FrequencyScanControlRequest
{
    /// <inheritdoc cref="Entities.FrequencyScan.Active"/>
    public required bool Active { get; set; }
    /// <summary>
    /// Gets or sets the Antenna Port id that the base station must use for the scan.
    /// </summary>
    public required int AntennaPortId { get; set; }
    /// <summary>
    /// Gets or sets the antenna port channel id that the base station must use for the scan.
    /// </summary>
    public required int AntennaPortChannelId { get; set; }
    /// <inheritdoc cref="Entities.FrequencyScan.BandwidthResolution"/>
    public required BandwidthResolution BandwidthResolution { get; set; }
    /// <inheritdoc cref="Entities.FrequencyScan.SweepTime"/>
    public int? SweepTime { get; set; }
    /// <inheritdoc cref="Entities.FrequencyScan.RefLevel"/>
    public int? RefLevel { get; set; }
}
