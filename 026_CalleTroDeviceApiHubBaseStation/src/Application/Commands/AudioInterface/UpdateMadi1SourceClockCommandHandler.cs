/*
 * Handles UpdateMadi1SourceClockCommand by handing its base-station id and Source to
 * IAudioInterfaceService.SetMadi1OutputClockSource and returning the awaited ResponseResult; it is
 * one of three clock-source handlers here that differ only in the service method they call.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioInterface;

public class UpdateMadi1SourceClockCommandHandler : IHandlerWrapper<UpdateMadi1SourceClockCommand, bool>
{
    private readonly IAudioInterfaceService _audioInterfaceService;

    public UpdateMadi1SourceClockCommandHandler(IAudioInterfaceService audioInterfaceService)
    {
        _audioInterfaceService = audioInterfaceService;
    }

    public async Task<CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>> Handle(
        UpdateMadi1SourceClockCommand request,
        CancellationToken cancellationToken)
    {
        // No check on Source is made here; the service receives it as given, and its exceptions
        // propagate.
        return await _audioInterfaceService.SetMadi1OutputClockSource(
            request.BaseStationId,
            request.Source);
    }
}
