using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Shared.Interfaces.Validators;
public interface IAntennaFrequencyValidator
{
    /// <summary>
    /// Validates if the given frequency is correct
    /// </summary>
    /// <param name="frequency">Frequency to validate</param>
    /// <param name="bandwidthMode">Given bandwidth mode</param>
    /// <param name="antennaType">Given type of the antenna</param>
    /// <returns>True if the frequency is correct false otherwise</returns>
    bool IsValid(long? frequency, BandwidthMode? bandwidthMode, AntennaType antennaType);
}
