/*
 * Holds an optional fan state and maps it to a FanDto as the enum member name, or null if unset.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class Fan
{
    public FanState? State
    {
        get;
        set;
    }

    public FanDto MapToDto()
    {
        return new FanDto
        {
            State = State?.ToString()
        };
    }
}
