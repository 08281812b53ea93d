using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IAudioInterfaceService
{
    /// <summary>
    /// Set source of the audio interface set to the word clock output
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="audioInterfaceSource"></param>
    Task<ResponseResult<bool>> SetWordClockOutputClockSource(
        int baseStationId, AudioInterfaceSource? audioInterfaceSource);

    /// <summary>
    /// Set source of the audio interface set to MADI 1
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="audioInterfaceSource"></param>
    Task<ResponseResult<bool>> SetMadi1OutputClockSource(
        int baseStationId,
        AudioInterfaceSource? audioInterfaceSource);

    /// <summary>
    /// Set source of the audio interface set to MADI 2
    /// </summary>
    /// <param name="baseStationId"></param>
    /// <param name="audioInterfaceSource"></param>
    Task<ResponseResult<bool>> SetMadi2OutputClockSource(
        int baseStationId,
        AudioInterfaceSource? audioInterfaceSource);
}
