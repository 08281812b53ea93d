/*
 * Business error raised when a mobile terminal firmware update state string does not parse.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidMtFirmwareUpdateStateException : BusinessException
{
    public InvalidMtFirmwareUpdateStateException() : base("api_error_invalid_mt_firmware_update_state",
        "Invalid mt firmware update state")
    {
    }
}
