/*
 * Describes an allowed frequency range with its step size, bandwidth limit and required electronic
 * keys. The power limit must be supplied at construction.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class AllowedFrequency(PowerLimit powerLimit)
{
    public int Start { get; set; }
    public int End { get; set; }
    public int FrequencyStepSize { get; set; }
    public string[] ElectronicKeyRequirements { get; set; } = [];
    public int BandwidthLimit { get; set; }
    public PowerLimit PowerLimit { get; set; } = powerLimit;
}
