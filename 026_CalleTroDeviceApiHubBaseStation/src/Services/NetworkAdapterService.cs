/*
 * Applies an IPv4 network adapter update to a base station looked up by id. For a fixed address it
 * first asks the device for its current adapters and copies the first adapter's gateway and
 * netmask into the update before forwarding it, so the device keeps those values. Updates with any
 * other method are forwarded unchanged.
 */
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Services
{
    public class NetworkAdapterService : INetworkAdapterService
    {
        private readonly IDeviceApiHubRepository _deviceApiHubRepository;
        private readonly IErrorsFactory _errorsFactory;
        private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;

        public NetworkAdapterService(
            IDeviceApiHubRepository deviceApiHubRepository,
            IDeviceCommunicationAdapter deviceCommunicationAdapter,
            IErrorsFactory errorsFactory)
        {
            _deviceApiHubRepository = deviceApiHubRepository;
            _errorsFactory = errorsFactory;
            _deviceCommunicationAdapter = deviceCommunicationAdapter;
        }

        /// <summary>
        /// Update network adapter for base station (IpV4)
        /// </summary>
        public async Task<ResponseResult<bool>> UpdateNetworkAdapter(int baseStationId, NetworkAdapterUpdate updateRequest)
        {          
            var baseStation = await _deviceApiHubRepository.GetBaseStation(baseStationId);
            if (baseStation == null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }

            // Ordinal, case-sensitive comparison: only the exact string "Fixed" triggers the
            // lookup, and a null IpV4 skips it.
            if(updateRequest.IpV4?.Method == "Fixed")
            {
                var networkAdapters = await _deviceCommunicationAdapter.GetNetworkAdapters(baseStation.IpAddress);
                if (networkAdapters.ErrorType != ErrorType.None)
                {
                    // Keeps the device's error type, message and HTTP error, with false as the
                    // data.
                    return ResponseResult.MapResponse(networkAdapters.ErrorType, networkAdapters.Message, networkAdapters.HttpError, false);
                }
                if (networkAdapters.Data == null || networkAdapters.Data.Count == 0)
                {
                    return ResponseResult.Fail<bool>("Network adapters data was empty");
                }
                // Overwrites any gateway and netmask the caller sent and changes the caller's
                // object; a null Ipv4 on the first adapter sets both to null.
                updateRequest.IpV4.Gateway = networkAdapters.Data[0].Ipv4?.Gateway;
                updateRequest.IpV4.NetMask = networkAdapters.Data[0].Ipv4?.NetMask;    
            }
            
            return await _deviceCommunicationAdapter.UpdateNetworkAdapter(baseStation.IpAddress, updateRequest);
        }
    }
}
