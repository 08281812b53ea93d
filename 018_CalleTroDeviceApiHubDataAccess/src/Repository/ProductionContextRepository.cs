/*
 * Tracks, for each base station, the production it belongs to and its production and device
 * states, on top of a shared IDataBase<ProductionSync> whose Collection is the in-memory view.
 * Lookups scan Collection.Values by BaseStationId or ProductionId. Writes change the entries and
 * pass them to UpdateCollection or RemoveFromCollection, which also queue them for saving.
 * ChangeProductionState derives each device's new state from the production state through the
 * private GetDeviceState rule.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.State;

namespace CalleTro.DeviceApiHub.DataAccess.Repository;

internal class ProductionContextRepository : IProductionContextRepository
{
    private readonly IDataBase<ProductionSync> _dataBase;

    public ProductionContextRepository(IDataBase<ProductionSync> dataBase)
    {
        _dataBase = dataBase;
    }

    public Task<bool> AddOrUpdate(ProductionSync productionSync)
    {
        // Reusing the stored Id makes a new sync for a known station replace its record; for
        // example, if station 3 is stored under Id 7, the incoming entry takes Id 7 instead of
        // adding a second record.
        var existing = _dataBase.Collection.Values.FirstOrDefault(x => x.BaseStationId == productionSync.BaseStationId);

        if (existing is not null)
        {
            productionSync.Id = existing.Id;
        }

        return _dataBase.UpdateCollection(productionSync);
    }

    public Task<bool> ChangeProductionState(int productionId, ProductionState productionState)
    {
        // Gathers the base station ids of every entry belonging to the production.
        var baseStationIds = _dataBase.Collection.Values
            .Where(x => x.ProductionId == productionId)
            .Select(x => x.BaseStationId);

        foreach (var baseStationId in baseStationIds)
        {
            // The new device state depends on both the incoming production state and the device's
            // current state.
            var deviceStateInProduction = GetDeviceState(productionState, _dataBase.Collection[baseStationId].DeviceStateInProduction);


            _dataBase.Collection[baseStationId].DeviceStateInProduction = deviceStateInProduction;
            _dataBase.Collection[baseStationId].ProductionState = productionState;

            // The error code is cleared unless the device stays in Error, so a device in Error
            // keeps its code.
            if (deviceStateInProduction != DeviceStateInProduction.Error)
            {
                _dataBase.Collection[baseStationId].ErrorCode = string.Empty;
            }
            _dataBase.UpdateCollection(_dataBase.Collection[baseStationId]);
        }

        return Task.FromResult(true);
    }

    public Task<bool> ChangeDeviceState(int baseStationId, DeviceStateInProduction deviceStateInProduction, string? errorCode = null)
    {
        var connection = _dataBase.Collection.Values.FirstOrDefault(x => x.BaseStationId == baseStationId);

        // An unknown station is reported as false and nothing is written.
        if (connection is null)
        {
            return Task.FromResult(false);
        }

        connection.DeviceStateInProduction = deviceStateInProduction;
        // The error code is always overwritten; a call without one clears any earlier code.
        connection.ErrorCode = errorCode;
        return _dataBase.UpdateCollection(connection);
    }

    public Task<DeviceStateInProduction> GetDeviceState(int baseStationId)
    {
        var productionSync = _dataBase.Collection.Values.FirstOrDefault(x => x.BaseStationId == baseStationId);
        if (productionSync is null)
        {
            // An unknown station reads as Unknown rather than failing.
            return Task.FromResult(DeviceStateInProduction.Unknown);
        }

        return Task.FromResult(productionSync.DeviceStateInProduction);
    }

    public Task<ProductionState?> GetProductionState(int productionId)
    {
        // Yields null when no entry has that production; otherwise the first matching entry's
        // state.
        return Task.FromResult(_dataBase.Collection.Values.FirstOrDefault(x => x.ProductionId == productionId)?.ProductionState);
    }

    public Task<ProductionState> GetProductionStateByBaseStationId(int baseStationId)
    {
        // An unknown station is treated as belonging to a Virtual production.
        return Task.FromResult(_dataBase.Collection.Values.FirstOrDefault(x => x.BaseStationId == baseStationId)?.ProductionState ?? ProductionState.Virtual);
    }

    public List<ProductionSync> GetProductionContext(int productionId)
    {
        return _dataBase.Collection.Values.Where(x => x.ProductionId == productionId).ToList();
    }

    public List<int> GetOnlineBaseStationsIds()
    {
        return _dataBase.Collection.Values.Where(x => x.DeviceStateInProduction == DeviceStateInProduction.Online)
                                          .Select(x => x.BaseStationId)
                                          .ToList();
    }

    public async Task<bool> Delete(int baseStationId)
    {
        var productionSync = _dataBase.Collection.Values.FirstOrDefault(x => x.BaseStationId == baseStationId);

        if (productionSync is null)
        {
            // Nothing to remove for an unknown station, so false.
            return false;
        }

        return await _dataBase.RemoveFromCollection(productionSync);
    }

    public Task<bool> IsDeviceOnline(int baseStationId)
    {
        return Task.FromResult(_dataBase.Collection.Values.Any(x => x.BaseStationId == baseStationId && x.DeviceStateInProduction == DeviceStateInProduction.Online));
    }

    public Task<bool> IsProductionVirtual(int productionId)
    {
        return Task.FromResult(_dataBase.Collection.Values.Any(x => x.ProductionId == productionId && x.ProductionState == ProductionState.Virtual));
    }

    public async Task<bool> DeleteProduction(int productionId)
    {
        var result = true;
        // ToList takes a snapshot before removing, and &= keeps the result true only if every
        // removal succeeded; a production with no entries returns true.
        foreach (var productionSync in _dataBase.Collection.Values.Where(x => x.ProductionId == productionId).ToList())
        {
            result &= await _dataBase.RemoveFromCollection(productionSync);
        }

        return result;
    }

    /// <summary>
    /// Virtual always gives NotConnected; otherwise Error is kept, Offline gives Offline, and
    /// anything else gives Online. For example, production Online with device Error stays Error,
    /// and production Offline with device Online becomes Offline.
    /// </summary>
    private static DeviceStateInProduction GetDeviceState(ProductionState productionState, DeviceStateInProduction deviceStateInProduction)
    {
        if (productionState == ProductionState.Virtual)
        {
            return DeviceStateInProduction.NotConnected;
        }

        var isInError = deviceStateInProduction == DeviceStateInProduction.Error;

        if (isInError)
        {
            return DeviceStateInProduction.Error;
        }

        if (productionState == ProductionState.Offline)
        {
            return DeviceStateInProduction.Offline;
        }

        return DeviceStateInProduction.Online;
    }
}
