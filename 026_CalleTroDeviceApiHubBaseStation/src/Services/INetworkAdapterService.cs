using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface INetworkAdapterService
{
    /// <summary>
    /// Update network adapter
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="updateRequest"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> UpdateNetworkAdapter(
        int baseStationId, NetworkAdapterUpdate updateRequest);
}
