/*
 * Builds an AudioInputUpdate from the command and sends it to
 * IAudioChannelService.UpdateAudioInput; an InvalidAudioChannelIndexException becomes a validation
 * error result for the requested index, while other exceptions propagate.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;

public class UpdateAudioInputCommandHandler : IHandlerWrapper<UpdateAudioInputCommand, bool>
{
    private readonly IAudioChannelService _audioChannelService;
    private readonly IErrorsFactory _errorsFactory;

    public UpdateAudioInputCommandHandler(
        IAudioChannelService audioChannelService,
        IErrorsFactory errorsFactory)
    {
        _audioChannelService = audioChannelService;
        _errorsFactory = errorsFactory;
    }
    public async Task<ResponseResult<bool>> Handle(UpdateAudioInputCommand request, CancellationToken cancellationToken)
    {
        try
        {
            // AudioInputUpdate takes the fields in a different order from the command: link index,
            // source, name, then index.
            var audioInputUpdate = new AudioInputUpdate(request.IemAudioLinkIndex, request.Source, request.Name, request.Index);
            // Awaiting here keeps the service call inside the try, so the catch covers exceptions
            // from the service too.
            return await _audioChannelService.UpdateAudioInput(request.BaseStationId, audioInputUpdate);
        }
        catch (InvalidAudioChannelIndexException)
        {
            return _errorsFactory.AudioChannelIdValidationError<bool>(request.Index);
        }
    }
}
