using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IDeviceSiteService
{
    /// <summary>
    /// Update device site name
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="deviceSite"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> UpdateDeviceSite(
        int baseStationId,
        DeviceSiteUpdate deviceSite);
}
