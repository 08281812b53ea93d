/*
 * Handles the bind request by wrapping the raw antenna-port and RF-channel ints in
 * AntennaPortIdentifier and RfChannelIdentifier and handing them, with the base-station id, to
 * IAntennaPortService.UpdateBinding, whose task it returns.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class BindRfChannelToAntennaPortCommandHandler : IHandlerWrapper<BindRfChannelToAntennaPortCommand, bool>
{
    private readonly IAntennaPortService _antennaPortService;

    public BindRfChannelToAntennaPortCommandHandler(IAntennaPortService antennaPortService)
    {
        _antennaPortService = antennaPortService;
    }

    public Task<CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>> Handle(BindRfChannelToAntennaPortCommand request, CancellationToken cancellationToken)
    {
        // Because Handle is not async, an exception from either identifier constructor is thrown
        // directly from Handle rather than carried in a faulted task.
        return _antennaPortService.UpdateBinding(
            request.BaseStationId,
            new AntennaPortIdentifier(request.AntennaPortId),
            new RfChannelIdentifier(request.RfChannelId));
    }
}
