/*
 * Device health with exactly three fans, a temperature and a power supply, each mapped into one
 * HealthDto.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class Health
{
    /// <summary>
    /// Get-only array created with three fans, so callers update the existing fans in place.
    /// </summary>
    public Fan[] Fans { get; } = { new Fan(), new Fan(), new Fan() };

    public Temperature Temperature { get; } = new();
    public PowerSupply PowerSupply { get; } = new();

    public HealthDto MapToDto()
    {
        return new HealthDto
        {
            Fans = Fans.Select(f => f.MapToDto()).ToList(),
            Temperature = this.Temperature.MapToDto(),
            PowerSupply = this.PowerSupply.MapToDto()
        };
    }
}
