using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IBaseStationService
{
    /// <summary>
    /// Set pairing mode
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="pairingModeUpdate"></param>
    Task<ResponseResult<bool>> SetPairingMode(int baseStationId, PairingModeUpdate pairingModeUpdate);
    
    /// <summary>
    /// Set the default audio interface
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="audioChannelSource"></param>
    Task<ResponseResult<bool>> UpdateDefaultAudioInterface(int baseStationId, AudioChannelSource audioChannelSource);
    
    /// <summary>
    /// Delete base station from the production
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> DeleteBaseStationFromProduction(int baseStationId);
    
    /// <summary>
    /// Delete base station
    /// Also, unsubscribe
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> DeleteBaseStationAndUnsubscribe(int baseStationId);
    
    /// <summary>
    /// Set the identification mode
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="deviceIdentificationUpdate"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> SetIdentificationMode(int baseStationId,
        DeviceIdentificationUpdate deviceIdentificationUpdate);
    
    /// <summary>
    /// Get DPC base station dto.
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <returns></returns>
    Task<ResponseResult<DpcBaseStationDto>> GetDpcBaseStationDto(int baseStationId);
    
    /// <summary>
    /// Reset PSU state 
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> ResetPsuState(int baseStationId);
}
