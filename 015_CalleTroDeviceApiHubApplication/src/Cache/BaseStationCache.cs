/*
 * Holds one lazily built audio channel map per base station id. Callers get a fresh Dictionary
 * copy of it, so they cannot add or remove entries in the shared ConcurrentDictionary, though the
 * AudioChannels values inside are still the shared objects. UpdateAudioChannelCache rebuilds the
 * map from the repository and replaces the stored one outright.
 */
using System.Collections.Concurrent;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.Application.Cache;

public class BaseStationCache : IBaseStationCache
{
    private readonly IDeviceApiHubRepository _repository;
    private readonly ConcurrentDictionary<int, AudioChannelToMobileTerminalCache> _audioChannelCache = new();

    public BaseStationCache(IDeviceApiHubRepository repository)
    {
        _repository = repository;
    }

    public async Task<Dictionary<int, AudioChannels>> GetAudioChannelCache(int baseStationId)
    {
        if (_audioChannelCache.TryGetValue(baseStationId, out var cache))
        {
            return cache.MobileTerminalToAudioChannelMapper.ToDictionary();
        }

        var newCache = new AudioChannelToMobileTerminalCache(_repository);
        await newCache.Initialize(baseStationId);

        // Two callers that miss at the same time may both build a map. GetOrAdd keeps whichever
        // was stored first, and both callers return that one.
        cache = _audioChannelCache.GetOrAdd(baseStationId, newCache);

        return cache.MobileTerminalToAudioChannelMapper.ToDictionary();
    }

    /// <summary>
    /// Call it after mobiles are added or deleted!
    /// </summary>
    public async Task UpdateAudioChannelCache(int baseStationId)
    {
        var newCache = new AudioChannelToMobileTerminalCache(_repository);
        await newCache.Initialize(baseStationId);

        _audioChannelCache.AddOrUpdate(
            baseStationId,
            newCache,
           (_, _) => newCache); // the cache has changed, update it
    }
}
