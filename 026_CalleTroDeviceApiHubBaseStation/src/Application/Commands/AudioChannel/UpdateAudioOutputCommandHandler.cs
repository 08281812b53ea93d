/*
 * Sends an audio-output update to IAudioChannelService.UpdateAudioOutput after turning each
 * nullable enable flag into the string CommandModeType produces for it, and returns the service's
 * ResponseResult.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;

public class UpdateAudioOutputCommandHandler : IHandlerWrapper<UpdateAudioOutputCommand, bool>
{
    private readonly IAudioChannelService _audioChannelService;

    public UpdateAudioOutputCommandHandler(
        IAudioChannelService audioChannelService)
    {
        _audioChannelService = audioChannelService;
    }

    public async Task<CalleTro.BuildingBlocks.Contracts.Responses.ResponseResult<bool>> Handle(
        UpdateAudioOutputCommand request,
        CancellationToken cancellationToken)
    {
        // AudioOutputUpdate receives MicAudioLink, the Dante, Madi1 and Madi2 strings, then the
        // output index, in that order; a null flag still goes through CommandModeType rather than
        // being skipped.
        return await _audioChannelService.UpdateAudioOutput(
            request.BaseStationId,
            new AudioOutputUpdate(
                request.MicAudioLink,
                new CommandModeType(request.DanteEnabled).ValueString,
                new CommandModeType(request.Madi1Enabled).ValueString,
                new CommandModeType(request.Madi2Enabled).ValueString,
                request.Index));
    }
}
