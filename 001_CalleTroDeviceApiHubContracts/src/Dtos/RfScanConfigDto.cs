/*
 * Frequency scan settings of one antenna port, as stored with the base station.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class RfScanConfigDto
{
    public int AntennaPortId { get; set; }
    public int RefLevel { get; set; }
    public int SweepTime { get; set; }
    public string Rbw { get; set; } = string.Empty;
}
