/*
 * Stored base station records, fetched singly, all at once, by an id list or by production, plus
 * add, update, delete and an existence check. The add returns an int, while delete and update
 * report success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IDeviceApiHubRepository
{
    Task<BaseStationDto> GetBaseStation(int baseStationId);
    Task<List<BaseStationDto>> GetBaseStations();
    Task<List<BaseStationDto>> GetBaseStations(List<int> baseStationIds);
    Task<List<BaseStationDto>> GetBaseStationsByProductionId(int productionId);
    Task<int> AddBaseStation(BaseStationDto baseStation);
    Task<bool> DeleteBaseStation(int id);
    Task<bool> UpdateBaseStation(BaseStationDto baseStationDto);
    Task<bool> IsBaseStationExist(int baseStationId);
}
