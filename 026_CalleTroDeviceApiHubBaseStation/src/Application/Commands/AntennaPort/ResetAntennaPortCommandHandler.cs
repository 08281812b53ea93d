/*
 * Turns a reset request into IAntennaPortService.ResetBinding, using the overload keyed by
 * base-station id rather than by IP address, and returns the service's task unchanged.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class ResetAntennaPortCommandHandler : IHandlerWrapper<ResetAntennaPortCommand, bool>
{
    private readonly IAntennaPortService _antennaPortService;

    public ResetAntennaPortCommandHandler(IAntennaPortService antennaPortService)
    {
        _antennaPortService = antennaPortService;
    }

    public Task<CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>> Handle(ResetAntennaPortCommand request, CancellationToken cancellationToken)
    {
        // Handle is not async, so an identifier constructor exception is thrown from Handle
        // itself, not inside the returned task.
        return _antennaPortService.ResetBinding(request.BaseStationId, new AntennaPortIdentifier(request.AntennaPortId));
    }
}
