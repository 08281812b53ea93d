/*
 * Routes UpdateWordClockSourceClockCommand to IAudioInterfaceService.SetWordClockOutputClockSource
 * and returns the awaited ResponseResult, in the same pattern as the Madi1 and Madi2 clock
 * handlers.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioInterface;

public class UpdateWordClockSourceClockCommandHandler : IHandlerWrapper<UpdateWordClockSourceClockCommand, bool>
{
    private readonly IAudioInterfaceService _audioInterfaceService;

    public UpdateWordClockSourceClockCommandHandler(IAudioInterfaceService audioInterfaceService)
    {
        _audioInterfaceService = audioInterfaceService;
    }

    public async Task<CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>> Handle(
        UpdateWordClockSourceClockCommand request,
        CancellationToken cancellationToken)
    {

        // Source goes to the service as given, including null, and service exceptions reach the
        // caller.
        return await _audioInterfaceService.SetWordClockOutputClockSource(request.BaseStationId, request.Source);

    }
}
