using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IRfChannelService
{
    /// <summary>
    /// Update rf channel
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="rfChannelUpdate"></param>
    /// <param name="isEnabled"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> UpdateRfChannel(int baseStationId, RfChannelUpdate rfChannelUpdate, bool? isEnabled);

    /// <summary>
    /// Remove rf channel
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="rfChannelId"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> RemoveRfChannel(int baseStationId, RfChannelIdentifier rfChannelId);
}
