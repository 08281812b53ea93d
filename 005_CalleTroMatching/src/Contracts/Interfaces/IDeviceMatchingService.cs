/*
 * Matching operations: start matching a production's devices, then query each process's status.
 * For each device and process, the caller then chooses to push configuration, pull configuration,
 * or skip the device.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Contracts.Interfaces;

public interface IDeviceMatchingService
{
    Task<ResponseResult<List<StartDeviceMatchingResponse>>> StartDeviceMatchingAsync(int productionId,
        List<int> deviceIds);

    /// <summary>
    /// Looks up state by process Guid, as returned when matching starts.
    /// </summary>
    Task<ResponseResult<List<MatchingStateResponse>>> GetMatchingStatus(List<Guid> processesUids);

    Task<ResponseResult<bool>> PushConfiguration(int deviceId, Guid processUid, int productionId);

    Task<ResponseResult<bool>> PullConfiguration(int deviceId, Guid processUid, int productionId);

    Task<ResponseResult<bool>> SkipDevice(int deviceId, Guid processUid, int productionId);
}
