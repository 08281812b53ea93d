/*
 * Business error for an antenna port binding outside the listed values 0 and 1.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidAntennaPortBindingIdentifierException : BusinessException
{
    public InvalidAntennaPortBindingIdentifierException() : base("api_error_antenna_port_binding_is_not_valid",
        "Invalid Antenna port binding. Possible ones are {0,1}")
    {
    }
}
