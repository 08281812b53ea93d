/*
 * Deletes one audio link, picked by index, on a base station by passing both values straight to
 * the audio link service and returning its bool result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioLink
{
    public class DeleteAudioLinkCommand : DeviceApiBaseRequest, IRequestWrapper<bool>
    {
        public int Index { get; }

        /// <summary>
        /// The deviceId parameter goes to the base request, and the handler reads it back as
        /// BaseStationId.
        /// </summary>
        public DeleteAudioLinkCommand(int deviceId, int index) : base(deviceId)
        {
            Index = index;
        }
    }

    public class DeleteAudioLinkCommandHandler : IHandlerWrapper<DeleteAudioLinkCommand, bool>
    {
        private readonly IAudioLinkService _audioLinkService;

        public DeleteAudioLinkCommandHandler(IAudioLinkService audioLinkService)
        {
            _audioLinkService = audioLinkService;
        }

        public async Task<ResponseResult<bool>> Handle(DeleteAudioLinkCommand request, CancellationToken cancellationToken)
        {
            // The handler makes no checks of its own, so the index reaches the service exactly as
            // the caller gave it.
            return await _audioLinkService.DeleteAsync(request.BaseStationId, request.Index);
        }
    }
}
