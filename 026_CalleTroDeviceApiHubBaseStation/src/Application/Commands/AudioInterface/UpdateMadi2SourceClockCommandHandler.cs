/*
 * Routes UpdateMadi2SourceClockCommand to IAudioInterfaceService.SetMadi2OutputClockSource with
 * the base-station id and Source, and returns the awaited ResponseResult unchanged.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioInterface;

public class UpdateMadi2SourceClockCommandHandler : IHandlerWrapper<UpdateMadi2SourceClockCommand, bool>
{
    private readonly IAudioInterfaceService _audioInterfaceService;

    public UpdateMadi2SourceClockCommandHandler(IAudioInterfaceService audioInterfaceService)
    {
        _audioInterfaceService = audioInterfaceService;
    }

    public async Task<CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>> Handle(
        UpdateMadi2SourceClockCommand request,
        CancellationToken cancellationToken)
    {
        // A null Source is forwarded as null; this handler adds no validation or error mapping, so
        // service exceptions propagate.
        return await _audioInterfaceService.SetMadi2OutputClockSource(
            request.BaseStationId,
            request.Source);        
    }
}
