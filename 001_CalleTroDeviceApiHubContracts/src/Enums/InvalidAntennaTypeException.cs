/*
 * Business error with a fixed error key, raised when an antenna port type is invalid.
 */
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Enums;

public class InvalidAntennaTypeException : BusinessException
{
    public InvalidAntennaTypeException() : base(
        "api_error_antenna_port_type_is_invalid",
        "Invalid Antenna type")
    {
    }
}
