/*
 * Handles RF channel removal by wrapping the command's channel id in an RfChannelIdentifier. It
 * passes that with the base station id to the RF channel service, whose task is returned unawaited
 * as the handler's result.
 */
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.RfChannel;

public class RemoveRfChannelCommandHandler : IHandlerWrapper<RemoveRfChannelCommand, bool>
{
    private readonly IRfChannelService _rfChannelService;

    public RemoveRfChannelCommandHandler(IRfChannelService rfChannelService)
    {
        _rfChannelService = rfChannelService;
    }

    public Task<ResponseResult<bool>> Handle(RemoveRfChannelCommand request, CancellationToken cancellationToken)
    {
        return _rfChannelService.RemoveRfChannel(
            request.BaseStationId,
            new RfChannelIdentifier(request.ChannelId));
    }
}
