using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IMobileTerminalService
{
    /// <summary>
    /// Pair mobile terminal to base station
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="uid"></param>
    Task<ResponseResult<int>> PairMobileTerminal(int baseStationId, int uid);

    /// <summary>
    /// Group mobile terminals
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="request"></param>
    Task<ResponseResult<bool>> GroupMobileTerminals(int baseStationId, GroupMobileTerminalsRequest request);

    /// <summary>
    /// Unpair mobile terminal from base station
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="uid"></param>
    Task<ResponseResult<bool>> UnPairMobileTerminal(int baseStationId, int uid);

    /// <summary>
    /// Update mobile terminal
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="mobileTerminalId"></param>
    /// <param name="requestMobileTerminalUpdate"></param>
    Task<ResponseResult<MobileTerminalDto>> UpdateMobileTerminal(int baseStationId, int mobileTerminalId,
        MobileTerminalUpdateRequest requestMobileTerminalUpdate);

    /// <summary>
    /// Remove mobile terminal
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="mobileTerminalId"></param>
    Task<ResponseResult<bool>> RemoveMobileTerminal(int baseStationId, int mobileTerminalId);
    
    /// <summary>
    /// Start firmware update
    /// </summary>
    /// <param name="baseStationId"></param>
    Task<ResponseResult<bool>> StartFirmwareUpdate(int baseStationId);

    /// <summary>
    /// Clear paired mobile terminals state
    /// </summary>
    /// <param name="baseStationId"></param>
    Task<ResponseResult<bool>> ClearState(int baseStationId);
}
