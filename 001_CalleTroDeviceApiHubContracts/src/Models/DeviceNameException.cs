/*
 * Two business errors for device names: one for a null or empty name, and one for a name that
 * fails the pattern. Each carries its own error code and message.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class DeviceNameException : BusinessException
{
    public DeviceNameException() : base("api_error_basestation_name_cannot_be_null_or_empty",
        "Device name cannot be null or empty")
    {
    }
}

public class InvalidDeviceNameException : BusinessException
{
    public InvalidDeviceNameException() : base("api_error_basestation_name_invalid_pattern",
        "Device name doesn't fit pattern")
    {
    }
}
