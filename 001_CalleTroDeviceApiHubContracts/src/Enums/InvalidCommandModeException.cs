/*
 * Business error with a fixed error key, raised when a command mode type is invalid.
 */
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Enums;

public class InvalidCommandModeException : BusinessException
{
    public InvalidCommandModeException() : base(
        "api_error_command_mode_type_is_invalid", 
        "Invalid Command Mode")
    {
    }
}
