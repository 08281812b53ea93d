/*
 * Business error raised when a firmware update state string does not parse.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidFirmwareUpdateStateException : BusinessException
{
    public InvalidFirmwareUpdateStateException() : base("api_error_firmware_update_invalid_state",
        "Invalid firmware update state")
    {
    }
}
