/*
 * Holds an optional temperature state and maps it to a DTO whose State is the enum name, or null
 * when unset.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class Temperature
{
    public TemperatureState? State { get; set; }

    public TemperatureDto MapToDto()
    {
        return new TemperatureDto
        {
            State = State?.ToString()
        };
    }
}
