/*
 * Passes a stop-scan request to IAntennaPortService.StopScanningFrequencies with the port id
 * wrapped in an AntennaPortIdentifier, returning the service's ResponseResult task directly.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class StopRfScanCommandHandler : IHandlerWrapper<StopRfScanCommand, bool>
{
    private readonly IAntennaPortService _antennaPortService;

    public StopRfScanCommandHandler(IAntennaPortService antennaPortService)
    {
        _antennaPortService = antennaPortService;
    }

    public Task<CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>> Handle(StopRfScanCommand request, CancellationToken cancellationToken)
    {
        // Unlike the scan-start handler, no try/catch guards the identifier constructor, so a
        // rejected port id throws from Handle.
        return _antennaPortService.StopScanningFrequencies(request.BaseStationId, new AntennaPortIdentifier(request.AntennaPortId));
    }
}
