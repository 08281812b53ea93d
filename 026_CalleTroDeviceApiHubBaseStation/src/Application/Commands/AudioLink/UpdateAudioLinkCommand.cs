/*
 * Changes the mode of one existing audio link on a base station. The command stores the link index
 * and an SSCv2AudioLinkMode.AudioLinkMode value. The handler packs both into an AudioLinkUpdate
 * and returns the service's bool result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioLink
{
    public class UpdateAudioLinkCommand : DeviceApiBaseRequest, IRequestWrapper<bool>
    {
        public int Index { get; }
        public SSCv2AudioLinkMode.AudioLinkMode Mode { get; }

        /// <summary>
        /// deviceId is stored by the base request and is read back as BaseStationId.
        /// </summary>
        public UpdateAudioLinkCommand(int deviceId, int index, SSCv2AudioLinkMode.AudioLinkMode mode) : base(deviceId)
        {
            Index = index;
            Mode = mode;
        }
    }

    public class UpdateAudioLinkCommandHandler : IHandlerWrapper<UpdateAudioLinkCommand, bool>
    {
        private readonly IAudioLinkService _audioLinkService;

        public UpdateAudioLinkCommandHandler(IAudioLinkService audioLinkService)
        {
            _audioLinkService = audioLinkService;
        }

        public async Task<ResponseResult<bool>> Handle(UpdateAudioLinkCommand request, CancellationToken cancellationToken)
        {
            // AudioLinkUpdate takes the mode first and the index second, which is the reverse of
            // this command's constructor.
            return await _audioLinkService.UpdateAsync(request.BaseStationId, new AudioLinkUpdate(request.Mode, request.Index));
        }
    }
}
