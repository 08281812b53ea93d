using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

/// <summary>
/// Collection of data for power supply states
/// </summary>
public class PowerSupply
{
    /// <summary>
    /// State of power supply
    /// </summary>
    public PowerSupplyState? Psu1 { get; set; }

    /// <summary>
    /// State of power supply
    /// </summary>
    public PowerSupplyState? Psu2 { get; set; }

    /// <summary>
    /// Maps power supply model to it's DTO equivalent
    /// </summary>
    /// <returns>DTO representing power supply state</returns>
    public PowerSupplyDto? MapToDto() => new()
    {
        Psu1 = Psu1?.ToString(),
        Psu2 = Psu2?.ToString(),
    };
}
