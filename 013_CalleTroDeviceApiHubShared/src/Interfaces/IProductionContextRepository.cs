/*
 * Declares storage operations for production context, keyed by either production id or base
 * station id, with ProductionSync as the stored unit. Most members are asynchronous; the two list
 * getters are synchronous.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Shared.State;

namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IProductionContextRepository
{
    Task<bool> AddOrUpdate(ProductionSync productionSync);
    Task<bool> IsProductionVirtual(int productionId);
    Task<bool> IsDeviceOnline(int baseStationId);
    Task<bool> Delete(int baseStationId);
    Task<bool> DeleteProduction(int productionId);
    Task<bool> ChangeProductionState(int productionId, ProductionState productionState);
    Task<bool> ChangeDeviceState(int baseStationId, DeviceStateInProduction deviceStateInProduction, string? errorCode = null);
    Task<DeviceStateInProduction> GetDeviceState(int baseStationId);
    /// <summary>
    /// The result is nullable, unlike the base-station lookup below, so callers must handle null.
    /// </summary>
    Task<ProductionState?> GetProductionState(int productionId);
    Task<ProductionState> GetProductionStateByBaseStationId(int baseStationId);
    List<ProductionSync> GetProductionContext(int productionId);
    List<int> GetOnlineBaseStationsIds();
}
