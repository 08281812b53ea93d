/*
 * Sets a base station's default audio input interface by passing the command's base-station id and
 * AudioChannelSource straight to IBaseStationService.UpdateDefaultAudioInterface and returning its
 * task.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;

public class UpdateDefaultAudioInputInterfaceCommandHandler : IHandlerWrapper<UpdateDefaultAudioInputInterfaceCommand, bool>
{
    private readonly IBaseStationService _baseStationService;

    public UpdateDefaultAudioInputInterfaceCommandHandler(IBaseStationService baseStationService)
    {
        _baseStationService = baseStationService;
    }


    public Task<ResponseResult<bool>> Handle(UpdateDefaultAudioInputInterfaceCommand request, CancellationToken cancellationToken)
    {
        // The method is not async, so the service's task, with its result or fault, is what the
        // caller receives.
        return _baseStationService.UpdateDefaultAudioInterface(
            request.BaseStationId,
            request.AudioChannelSource);

    }
}
