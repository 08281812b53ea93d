/*
 * Turns an add-audio-link request into an AudioLinkCreate model and hands it to the audio link
 * service for one base station. The command holds the raw integers, and the handler wraps the RF
 * channel and mode in their model types. The handler returns the service's bool result unchanged.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioLink
{
    public class AddAudioLinkCommand : DeviceApiBaseRequest, IRequestWrapper<bool>
    {
        public int Mode { get; }
        public int RfChannel { get; }
        public int MobileTerminalId { get; }
        public bool IsIem { get; }
        public int? AudioIndex { get; }

        /// <summary>
        /// AudioIndex defaults to null when omitted and is forwarded to the service as it is.
        /// </summary>
        public AddAudioLinkCommand(int baseStationId, int mobileTerminalId, bool isIem, int mode, int rfChannel, int? audioIndex = null) : base(baseStationId)
        {
            MobileTerminalId = mobileTerminalId;
            IsIem = isIem;
            Mode = mode;
            RfChannel = rfChannel;
            AudioIndex = audioIndex;
        }
    }

    public class AddAudioLinkCommandHandler : IHandlerWrapper<AddAudioLinkCommand, bool>
    {
        private IAudioLinkService _audioLinkService;
        public AddAudioLinkCommandHandler(IAudioLinkService audioLinkService)
        {
            _audioLinkService = audioLinkService;
        }

        public async Task<ResponseResult<bool>> Handle(AddAudioLinkCommand request, CancellationToken cancellationToken)
        {
            // For RfChannel 3 and Mode 1 this builds AudioLinkCreate(RfChannelIdentifier(3),
            // SSCv2AudioLinkMode(1), null). The third argument is always null here.
            var audioLink = new AudioLinkCreate(new RfChannelIdentifier(request.RfChannel), new SSCv2AudioLinkMode(request.Mode), null);
            return await _audioLinkService.CreateAsync(request.BaseStationId, request.MobileTerminalId, request.IsIem, audioLink, request.AudioIndex);
        }
    }
}
