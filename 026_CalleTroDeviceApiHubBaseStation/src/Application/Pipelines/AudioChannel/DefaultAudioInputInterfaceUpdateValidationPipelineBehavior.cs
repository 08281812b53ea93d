/*
 * Rejects an update of the default audio input interface when the requested source is not a named
 * AudioChannelSource value or is Unknown, returning the factory's validation error; otherwise it
 * calls next.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Pipelines.AudioChannel;

public class DefaultAudioInputInterfaceUpdateValidationPipelineBehavior(IErrorsFactory errorsFactory)
    : IPipelineBehavior<UpdateDefaultAudioInputInterfaceCommand, ResponseResult<bool>>
{
    public async Task<ResponseResult<bool>> Handle(
        UpdateDefaultAudioInputInterfaceCommand request,
        RequestHandlerDelegate<ResponseResult<bool>> next,
        CancellationToken cancellationToken)
    {
        // IsDefined catches numeric values cast into the enum that have no name, such as
        // (AudioChannelSource)999; Unknown is defined but is still refused.
        if (!Enum.IsDefined(request.AudioChannelSource) || request.AudioChannelSource == AudioChannelSource.Unknown)
        {
            return errorsFactory.AudioChannelSourceValidationError<bool>(request.AudioChannelSource);
        }

        return await next();
    }
}
