/*
 * Immutable command holding the target base station id and the network adapter update request. Its
 * handler copies the request's auto discovery, method and address into a service model.
 */
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.NetworkAdapters;

public class UpdateNetworkAdapterCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public NetworkAdapterUpdateRequest NetworkAdapterUpdate { get; }

    public UpdateNetworkAdapterCommand(int baseStationId, NetworkAdapterUpdateRequest networkAdapterUpdate)
    {
        BaseStationId = baseStationId;
        NetworkAdapterUpdate = networkAdapterUpdate;
    }
}
