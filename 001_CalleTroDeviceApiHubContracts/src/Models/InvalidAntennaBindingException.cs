/*
 * Business error for an antenna binding outside the listed values -1, 0 and 1.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidAntennaBindingException : BusinessException
{
    public InvalidAntennaBindingException() : base("api_error_antenna_binding_is_not_valid",
        "Invalid antenna binding. Possible ones are {-1,0,1}")
    {
    }
}
