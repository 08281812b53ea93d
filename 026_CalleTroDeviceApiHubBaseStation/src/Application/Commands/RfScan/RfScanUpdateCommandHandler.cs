/*
 * Handles frequency scan updates by passing the base station id and the scan control request,
 * unconverted, to the antenna port service. Its task is returned unawaited, so the scan settings
 * and errors are entirely the service's.
 */
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.RfScan;

public class RfScanUpdateCommandHandler : IHandlerWrapper<RfScanUpdateCommand, bool>
{
    private readonly IAntennaPortService _antennaPortService;

    public RfScanUpdateCommandHandler(IAntennaPortService antennaPortService)
    {
        _antennaPortService = antennaPortService;
    }

    public Task<ResponseResult<bool>> Handle(RfScanUpdateCommand request, CancellationToken cancellationToken)
    {
        return _antennaPortService.UpdateFrequencyScanSettings(request.BaseStationId, request.UpdateRequest);
    }
}
