/*
 * Frequency scan settings of one antenna port as the UI receives them.
 */
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public class FrequencyScanConfigResult
{
    public int BaseStationId { get; set; }
    public int AntennaPortId { get; set; }
    public FrequencyScanConfig? FrequencyScanSettings { get; set; }
}
