/*
 * Contract for creating a mock BaseStationDto for a given production id.
 */
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.BaseStation.Factories;

public interface IBaseStationFactory
{
    BaseStationDto CreateMockBaseStation(int productionId);
}
