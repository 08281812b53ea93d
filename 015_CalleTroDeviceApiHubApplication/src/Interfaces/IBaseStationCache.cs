/*
 * Per base station audio channel map: read a copy, or rebuild it after terminal changes.
 */
using CalleTro.DeviceApiHub.Application.Cache;

namespace CalleTro.DeviceApiHub.Application.Interfaces;

public interface IBaseStationCache
{
    Task<Dictionary<int, AudioChannels>> GetAudioChannelCache(int baseStationId);

    Task UpdateAudioChannelCache(int baseStationId);
}
