/*
 * Adds a base station by IP to a production under a Pull or Push ConfigurationStrategy, returning
 * an int result.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public enum ConfigurationStrategy
{
    Pull,
    Push
}

public interface IAddBaseStationToProductionService
{
    Task<ResponseResult<int>> AddToProduction(int productionId, string ipAddress, ConfigurationStrategy strategy);
}
