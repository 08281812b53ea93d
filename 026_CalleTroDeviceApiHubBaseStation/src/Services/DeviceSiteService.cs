/*
 * Forwards a device-site update to a base station. It looks the station up by id in the
 * repository, then sends the update through the communication adapter to the station's IP address
 * and returns the adapter's result as is.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public class DeviceSiteService : IDeviceSiteService
{
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IErrorsFactory _errorsFactory;

    public DeviceSiteService(IDeviceCommunicationAdapter deviceCommunicationAdapter, IDeviceApiHubRepository deviceApiHubRepository, IErrorsFactory errorsFactory)
    {
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _deviceApiHubRepository = deviceApiHubRepository;
        _errorsFactory = errorsFactory;
    }

    public async Task<ResponseResult<bool>> UpdateDeviceSite(int baseStationId, DeviceSiteUpdate deviceSite)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);

        // A missing station returns a not-found error before any device call, so the adapter never
        // receives an address from a null station.
        if (baseStation == null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        return await _deviceCommunicationAdapter.UpdateDeviceSite(baseStation.IpAddress, deviceSite);
    }
}
