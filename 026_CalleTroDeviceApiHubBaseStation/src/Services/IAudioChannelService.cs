/*
 * Contract for applying an AudioInputUpdate or AudioOutputUpdate to a base station by id, each
 * reporting a ResponseResult<bool>.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IAudioChannelService
{
    Task<ResponseResult<bool>> UpdateAudioInput(int baseStationId, AudioInputUpdate audioChannelUpdate);

    Task<ResponseResult<bool>> UpdateAudioOutput(int baseStationId, AudioOutputUpdate audioOutputUpdate);
}
