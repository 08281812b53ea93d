/*
 * Sends an RF channel update to the RF channel service. It merges the channel id from the command
 * with the request's power, frequency, bandwidth, mute and startup state into one RfChannelUpdate,
 * and passes IsEnabled beside it. An InvalidRfChannelIdentifierException raised while the update
 * is built or the call is made becomes a ready error result instead of an exception.
 */
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.RfChannel;

public class UpdateRfChannelCommandHandler : IHandlerWrapper<UpdateRfChannelCommand, bool>
{
    private IRfChannelService _rfChannelService;
    private IErrorsFactory _errorsFactory;

    public UpdateRfChannelCommandHandler(IRfChannelService rfChannelService, IErrorsFactory errorsFactory)
    {
        _rfChannelService = rfChannelService;
        _errorsFactory = errorsFactory;
    }

    public Task<ResponseResult<bool>> Handle(UpdateRfChannelCommand request, CancellationToken cancellationToken)
    {
        try
        {
            return _rfChannelService.UpdateRfChannel(
                request.BaseStationId,
                new RfChannelUpdate(
                    request.RfChannelId,
                    request.RfChannelUpdate.TransmissionPower,
                    request.RfChannelUpdate.Frequency,
                    request.RfChannelUpdate.BandwidthMode,
                    request.RfChannelUpdate.ChannelRfMute,
                    request.RfChannelUpdate.RfStateOnStartup),
                request.RfChannelUpdate.IsEnabled
            );
        }
        catch(InvalidRfChannelIdentifierException)
        {
            // The error is wrapped in a completed task because the method itself is not async, and
            // it names the channel id the caller sent.
            return Task.FromResult(_errorsFactory.RfChannelIdIsNotValid<bool>(request.RfChannelId));
        }
    }
}
