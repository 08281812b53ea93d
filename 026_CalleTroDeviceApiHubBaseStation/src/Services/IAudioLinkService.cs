using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IAudioLinkService
{
    /// <summary>
    ///     Create audio links to a mobile terminal from a base station
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="mobileTerminalId"></param>
    /// <param name="isIem"></param>
    /// <param name="audioLinkCreate"></param>
    /// <param name="audioIndex">
    ///     if not set, the index is automatically assigned with the next free
    ///     index
    /// </param>
    /// <returns></returns>
    Task<ResponseResult<bool>> CreateAsync(
        int baseStationId,
        int mobileTerminalId,
        bool isIem,
        AudioLinkCreate audioLinkCreate,
        int? audioIndex = null);

    /// <summary>
    ///     Update audio link of a base station
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="audioLinkUpdate"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> UpdateAsync(
        int baseStationId,
        AudioLinkUpdate audioLinkUpdate);

    /// <summary>
    ///     Delete audio link of a base station
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    Task<ResponseResult<bool>> DeleteAsync(
        int baseStationId,
        int index);

    /// <summary>
    ///    Unset audio links on the BS side when a mobile terminal is unpaired
    /// </summary>
    /// <param name="baseStation"></param>
    /// <param name="mtUid"></param>
    /// <returns></returns>
    Task<bool> UnsetAudioLinksFromMt(
        BaseStationDto baseStation,
        int mtUid);
}
