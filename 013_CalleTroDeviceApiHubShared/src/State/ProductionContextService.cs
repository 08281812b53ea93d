/*
 * Turns a production-context repository into the state operations used for productions and base
 * stations. Most methods pass straight through to the repository. The service adds queries that
 * filter a production's entries by device state, a check that reduces a production state to yes or
 * no, and a bulk call that writes offline entries for a list of devices. All state lives in the
 * repository, so the service keeps nothing between calls.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Shared.State;

public class ProductionContextService : IProductionContextService
{
    private readonly IProductionContextRepository _productionContextRepository;

    public ProductionContextService(IProductionContextRepository productionContextRepository)
    {
        _productionContextRepository = productionContextRepository;
    }

    /// <summary>
    /// Builds a new entry from the arguments and passes it to the repository's add-or-update; Id,
    /// ErrorCode and DeviceInUseMark stay at their defaults of 0, null and null.
    /// </summary>
    public Task AddOrUpdateDeviceInProductionState(
        string deviceId,
        int baseStationId,
        int productionId,
        DeviceStateInProduction deviceStateInProduction,
        ProductionState productionState)
    {
        return _productionContextRepository.AddOrUpdate(new ProductionSync
        {
            ProductionState = productionState,
            DeviceStateInProduction = deviceStateInProduction,
            BaseStationId = baseStationId,
            DeviceId = deviceId,
            ProductionId = productionId

        });
    }

    public Task ChangeProductionState(int productionId, ProductionState productionState)
    {
        return _productionContextRepository.ChangeProductionState(productionId, productionState);
    }

    public Task ChangeDeviceToOffline(int baseStationId)
    {
        return _productionContextRepository.ChangeDeviceState(baseStationId, DeviceStateInProduction.Offline);
    }

    public Task ChangeDeviceToOnline(int baseStationId)
    {
        return _productionContextRepository.ChangeDeviceState(baseStationId, DeviceStateInProduction.Online);
    }

    public async Task<DeviceStateInProduction> GetDeviceState(int baseStationId)
    {
        return await _productionContextRepository.GetDeviceState(baseStationId);
    }

    /// <summary>
    /// Unlike the Online and Offline shortcuts above, this passes an optional error code and
    /// returns the repository's success flag.
    /// </summary>
    public async Task<bool> ChangeDeviceState(int baseStationId, DeviceStateInProduction deviceStateInProduction,
        string? errorCode = default)
    {
        return await _productionContextRepository.ChangeDeviceState(baseStationId, deviceStateInProduction, errorCode);
    }

    public async Task<ProductionState?> GetProductionState(int productionId)
    {
        return await _productionContextRepository.GetProductionState(productionId);
    }

    /// <summary>
    /// Keeps the production's entries whose device state is Offline and returns their base station
    /// ids in repository order; duplicates are not removed, and an empty context gives an empty
    /// list.
    /// </summary>
    public List<int> GetOfflineBaseStationsIdInProduction(int productionId)
    {
        return _productionContextRepository.GetProductionContext(productionId)
            .Where(x => x.DeviceStateInProduction == DeviceStateInProduction.Offline).Select(x => x.BaseStationId)
            .ToList();
    }

    public List<int> GetOnlineBaseStationsIdInProduction(int productionId)
    {
        return _productionContextRepository.GetProductionContext(productionId)
            .Where(x => x.DeviceStateInProduction == DeviceStateInProduction.Online).Select(x => x.BaseStationId)
            .ToList();
    }

    public List<int> GetOnlineBaseStationsIds()
    {
        return _productionContextRepository.GetOnlineBaseStationsIds();
    }

    public async Task<bool> IsDeviceOnline(int baseStationId)
    {
        return await _productionContextRepository.IsDeviceOnline(baseStationId);
    }

    public async Task<bool> IsProductionVirtual(int productionId)
    {
        return await _productionContextRepository.IsProductionVirtual(productionId);
    }

    /// <summary>
    /// Looks up the production state through the base station; only Online yields true, so Offline
    /// or any other state yields false.
    /// </summary>
    public async Task<bool> IsProductionOnlineWithBaseStationId(int baseStationId)
    {
        var productionState = await _productionContextRepository.GetProductionStateByBaseStationId(baseStationId);
        return productionState == ProductionState.Online;
    }

    public async Task<bool> Remove(int baseStationId)
    {
        return await _productionContextRepository.Delete(baseStationId);
    }

    /// <summary>
    /// Starts one add-or-update per device before waiting, so the writes may overlap; each entry
    /// marks both production and device Offline and uses the device Serial as DeviceId. The success
    /// flags are discarded, an empty list gives a completed task, and one failed write faults the
    /// returned task.
    /// </summary>
    public Task SetProductionToOfflineState(List<BaseStationDto> devices)
    {
        var tasks = new List<Task<bool>>();
        foreach (var device in devices)
        {
            tasks.Add(_productionContextRepository.AddOrUpdate(
                new ProductionSync
                {
                    ProductionState = ProductionState.Offline,
                    DeviceStateInProduction = DeviceStateInProduction.Offline,
                    BaseStationId = device.Id,
                    DeviceId = device.Serial,
                    ProductionId = device.ProductionId
                }
            ));
        }

        return Task.WhenAll(tasks);
    }

    public async Task<bool> DeleteProduction(int productionId)
    {
        return await _productionContextRepository.DeleteProduction(productionId);
    }
}
