/*
 * Frequency scan settings; the required modifier forces an initializer to set all three values.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models;

public class FrequencyScanConfig
{
    public required int RefLevel { get; set; }

    public required int SweepTime { get; set; }

    public required string Rbw { get; set; }
}
