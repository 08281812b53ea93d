/*
 * Forwards a network adapter update to the adapter service for one base station. The request is
 * rebuilt into a NetworkAdapterUpdate model from its AutoDiscovery, Method and Address, in that
 * order.
 */
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.NetworkAdapters;

public class UpdateNetworkAdapterCommandHandler : IHandlerWrapper<UpdateNetworkAdapterCommand, bool>
{
    private readonly INetworkAdapterService _networkAdapterService;

    public UpdateNetworkAdapterCommandHandler(INetworkAdapterService networkAdapterService)
    {
        _networkAdapterService = networkAdapterService;
    }

    public Task<ResponseResult<bool>> Handle(UpdateNetworkAdapterCommand request, CancellationToken cancellationToken)
    {
        // The service's task is returned unawaited, and a null NetworkAdapterUpdate on the command
        // throws here when its fields are read.
        return _networkAdapterService.UpdateNetworkAdapter(
            request.BaseStationId,
            new NetworkAdapterUpdate(
                request.NetworkAdapterUpdate.AutoDiscovery,
                request.NetworkAdapterUpdate.Method,
                request.NetworkAdapterUpdate.Address
            )
        );
    }
}
