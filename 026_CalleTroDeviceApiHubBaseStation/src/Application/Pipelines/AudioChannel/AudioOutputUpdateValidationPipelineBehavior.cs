/*
 * Rejects an audio output update before the MediatR handler runs unless the index is in range, the
 * base station is stored and it already has an output with that index. Each failure returns an
 * error result from the factory, and next is called only when all checks pass.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Pipelines.AudioChannel;

public class AudioOutputUpdateValidationPipelineBehavior(
    IDeviceApiHubRepository deviceApiHubRepository,
    IErrorsFactory errorsFactory)
    : IPipelineBehavior<UpdateAudioOutputCommand, ResponseResult<bool>>
{
    private const int MinAudioChannelIndex = 0;
    /// <summary>
    /// Both bounds are inclusive: 0 and 31 pass, 32 fails.
    /// </summary>
    private const int MaxAudioChannelIndex = 31;

    public async Task<ResponseResult<bool>> Handle(
        UpdateAudioOutputCommand request,
        RequestHandlerDelegate<ResponseResult<bool>> next,
        CancellationToken cancellationToken)
    {
        // The range is checked first, so an invalid index never reaches the repository.
        if (request.Index is < MinAudioChannelIndex or > MaxAudioChannelIndex)
        {
            return errorsFactory.AudioChannelIdValidationError<bool>(request.Index);
        }

        var bsDto = await deviceApiHubRepository.GetBaseStation(request.BaseStationId);
        if (bsDto == null)
        {
            return errorsFactory.BaseStationNotFound<bool>(request.BaseStationId);
        }

        // A null list is replaced with an empty one so Find can run; the lookup then fails with
        // AudioOutputNotFound.
        bsDto.AudioOutputs ??= [];
        if (bsDto.AudioOutputs.Find(x => x.Index == request.Index) == null)
        {
            return errorsFactory.AudioOutputNotFound<bool>(request.Index);
        }

        return await next();
    }
}
