/*
 * Declares calls that check, set and unset a usage mark on devices by IP address, either for one
 * device or for a production's whole address list. Only the check wraps its answer in a
 * ResponseResult.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Shared.State;

namespace CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;

public interface IUsageMarkCommunicationService
{
    Task<ResponseResult<bool>> IsUsedByOtherInstance(string ipAddress);

    Task<bool> SetUsageMarkSingleDevice(string ip);

    Task<bool> UnsetUsageMarkSingleDevice(string ip);

    Task<IEnumerable<UsageMarkResult>> SetUsageMarkAllForDevicesInProduction(IEnumerable<string> ipAddresses);

    Task<IEnumerable<UsageMarkResult>> UnsetUsageMarkForAllDevicesInProduction(IEnumerable<string> ipAddresses);
}
