/*
 * Declares the production context operations used by the rest of the hub. They record a device's
 * state within a production, switch device and production states, and query online or offline base
 * stations. Many names match the repository contract. This contract adds per-production online and
 * offline id lists and a bulk offline call taking BaseStationDto lists.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.BuildingBlocks.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IProductionContextService
{
    Task AddOrUpdateDeviceInProductionState(string deviceId, int baseStationId, int productionId, DeviceStateInProduction deviceStateInProduction, ProductionState productionState);
    Task SetProductionToOfflineState(List<BaseStationDto> devices);
    Task ChangeProductionState(int productionId, ProductionState productionState);
    Task ChangeDeviceToOffline(int baseStationId);
    Task ChangeDeviceToOnline(int baseStationId);
    Task<bool> IsDeviceOnline(int baseStationId);
    Task<bool> IsProductionVirtual(int productionId);
    Task<bool> IsProductionOnlineWithBaseStationId(int baseStationId);
    Task<bool> Remove(int baseStationId);
    Task<bool> DeleteProduction(int productionId);
    Task<DeviceStateInProduction> GetDeviceState(int baseStationId);
    Task<bool> ChangeDeviceState(int baseStationId, DeviceStateInProduction deviceStateInProduction, string? errorCode = null);
    Task<ProductionState?> GetProductionState(int productionId);
    /// <summary>
    /// Both lists are scoped to one production, unlike GetOnlineBaseStationsIds, which takes no
    /// production id.
    /// </summary>
    List<int> GetOfflineBaseStationsIdInProduction(int productionId);
    List<int> GetOnlineBaseStationsIdInProduction(int productionId);
    List<int> GetOnlineBaseStationsIds();
}
