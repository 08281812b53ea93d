/*
 * Business error for a bandwidth value or mode outside the 6, 8 and 10 MHz set.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidBandwidthModeException : BusinessException
{
    public InvalidBandwidthModeException() : base("api_error_bandwidth_is_not_valid",
        "Invalid bandwidth mode")
    {
    }
}
