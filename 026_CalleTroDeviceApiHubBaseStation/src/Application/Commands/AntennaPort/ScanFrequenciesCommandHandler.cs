/*
 * Starts a frequency scan on one antenna port after checking that the raw port id can be turned
 * into an AntennaPortIdentifier. A failed conversion becomes an AntennaPortIdIsNotValid error
 * result from IErrorsFactory instead of an exception, and in that case the scan service is never
 * called.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class ScanFrequenciesCommandHandler : IHandlerWrapper<ScanFrequenciesCommand, bool>
{
    private readonly IAntennaPortService _antennaPortService;
    private readonly IErrorsFactory _errorsFactory;

    public ScanFrequenciesCommandHandler(IAntennaPortService antennaPortService, IErrorsFactory errorsFactory)
    {
        _antennaPortService = antennaPortService;
        _errorsFactory = errorsFactory;
    }

    public Task<ResponseResult<bool>> Handle(ScanFrequenciesCommand request, CancellationToken cancellationToken)
    {
        AntennaPortIdentifier antennaPortIdentifier;
        try
        {
            antennaPortIdentifier = new AntennaPortIdentifier(request.AntennaPortId);
        }
        catch
        {
            // Every exception type is caught here; the error is wrapped in Task.FromResult because
            // Handle is not async.
            return Task.FromResult(_errorsFactory.AntennaPortIdIsNotValid<bool>(request.AntennaPortId));
        }
        return _antennaPortService.ScanFrequencies(request.BaseStationId, antennaPortIdentifier);
    }
}
