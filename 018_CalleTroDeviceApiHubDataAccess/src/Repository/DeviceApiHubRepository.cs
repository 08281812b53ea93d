/*
 * Keeps base stations in the shared IDataBase<BaseStationDto> collection keyed by id. Reads filter
 * the in-memory values, and writes go through UpdateCollection or RemoveFromCollection.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.DataAccess.Repository;

public class DeviceApiHubRepository : IDeviceApiHubRepository
{
    private readonly IDataBase<BaseStationDto> _dataBase;
    /// <summary>
    /// Static and async-aware, so id assignment is serialized across all instances and awaits.
    /// </summary>
    private static readonly SemaphoreSlim _addLock = new(1, 1);

    public DeviceApiHubRepository(IDataBase<BaseStationDto> dataBase)
    {
        _dataBase = dataBase;
    }


    public async Task<int> AddBaseStation(BaseStationDto baseStation)
    {
        await _addLock.WaitAsync();
        try
        {
            int id = 0;
            if (_dataBase.Collection.Count > 0)
            {
                // The new id is the max key plus one: keys {2, 7} give 8, and an empty store gives
                // 1.
                id = _dataBase.Collection.Keys.Max();
            }
            id++;
            baseStation.Id = id;
            // Returns 0 when the store reports failure; stored ids start at 1, so 0 never names a
            // real station.
            return await _dataBase.UpdateCollection(baseStation) ? id : 0;
        }
        finally
        {
            _addLock.Release();
        }

    }

    public async Task<bool> DeleteBaseStation(int id)
    {
        // An unknown id returns false without calling the store.
        if (!_dataBase.Collection.TryGetValue(id, out BaseStationDto? baseStation))
        {
            return false;
        }
        return await _dataBase.RemoveFromCollection(baseStation);
    }

    public Task<List<BaseStationDto>> GetBaseStations()
    {
        return Task.FromResult(_dataBase.Collection.Values.ToList());
    }

    public Task<List<BaseStationDto>> GetBaseStations(List<int> baseStationIds)
    {
        // Contains is a list scan for each station, so cost grows with both counts.
        return Task.FromResult(_dataBase.Collection.Values.Where(x => baseStationIds.Contains(x.Id)).ToList());
    }

    public Task<List<BaseStationDto>> GetBaseStationsByProductionId(int productionId)
    {
        return Task.FromResult(_dataBase.Collection.Values.Where(x => x.ProductionId == productionId).ToList());
    }
    public Task<BaseStationDto?> GetBaseStation(int baseStationId)
    {
        _dataBase.Collection.TryGetValue(baseStationId, out BaseStationDto? baseStation);
        return Task.FromResult(baseStation);
    }

    public async Task<bool> UpdateBaseStation(BaseStationDto baseStationDto)
    {
        return await _dataBase.UpdateCollection(baseStationDto);
    }

    public async Task<bool> UpdateRfChannelState(int baseStationId, int rfChannelId, bool isEnabled)
    {
        _dataBase.Collection.TryGetValue(baseStationId, out BaseStationDto? bs);
        if (bs == null)
        {
            return false;
        }

        // Matches on the channel's RfChannelId inside its Id, within this one station.
        var rfChannel = bs.RfChannels.Find(x => x.Id.RfChannelId == rfChannelId);

        if (rfChannel == null)
        {
            return false;
        }

        // Mutates the station object held in the collection, then saves the whole station.
        if (isEnabled) rfChannel.EnableRfChannel();
        else rfChannel.DisableRfChannel();

        await _dataBase.UpdateCollection(bs);

        return true;
    }
    public Task<bool> IsProductionRegistered(int productionId)
    {
        return Task.FromResult(_dataBase.Collection.Values.Any(x => x.ProductionId == productionId));
    }

    public Task<bool> IsBaseStationExist(int baseStationId)
    {
        return Task.FromResult(_dataBase.Collection.Keys.Any(x => x == baseStationId));
    }
}
