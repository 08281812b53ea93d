/*
 * Forwards an identify request to IAntennaPortService.Identify after wrapping the port number in
 * an AntennaPortIdentifier; the service's task is returned as is, so its ResponseResult decides
 * success or failure.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class IdentifyAntennaPortHandler : IHandlerWrapper<IdentifyAntennaPortCommand, bool>
{
    private readonly IAntennaPortService _antennaPortService;

    public IdentifyAntennaPortHandler(IAntennaPortService antennaPortService)
    {
        _antennaPortService = antennaPortService;
    }

    public Task<ResponseResult<bool>> Handle(IdentifyAntennaPortCommand request, CancellationToken cancellationToken)
    {
        // With no await, a constructor exception surfaces synchronously from Handle.
        return _antennaPortService.Identify(request.BaseStationId, new AntennaPortIdentifier(request.AntennaPortId));
    }
}
