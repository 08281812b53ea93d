/*
 * Declares a single asynchronous contract that configures a base station from its IP address and
 * production id.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IBaseStationConfigurationStrategy
{
    Task<ResponseResult<BaseStationDto>> Configure(string ipAddress, int productionId);
}
