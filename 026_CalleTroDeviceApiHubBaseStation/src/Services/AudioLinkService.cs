/*
 * Manages audio links on a base station. Each public method loads the base station from the
 * repository and checks the requested link or terminal against that stored snapshot before sending
 * the change to the device through the communication adapter. Creation is a sequence of steps:
 * reserve the next free link identifier, create the link on the device, assign it to the mobile
 * terminal as its mic or IEM link, then route it to a free audio output or input. A failure in the
 * routing step is only logged, and the call still reports success. UnsetAudioLinksFromMt works on
 * a base station DTO the caller has already loaded and returns a plain bool instead of a
 * ResponseResult.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.BaseStation.Services
{

    public class AudioLinkService : IAudioLinkService
    {
        private readonly IDeviceApiHubRepository _deviceApiHubRepository;
        private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
        private readonly IErrorsFactory _errorsFactory;
        private readonly ILogger<AudioLinkService> _logger;

        public AudioLinkService(IDeviceApiHubRepository deviceApiHubRepository, IDeviceCommunicationAdapter deviceCommunicationAdapter, IErrorsFactory errorsFactory, ILogger<AudioLinkService> logger)
        {
            _deviceApiHubRepository = deviceApiHubRepository;
            _deviceCommunicationAdapter = deviceCommunicationAdapter;
            _errorsFactory = errorsFactory;
            _logger = logger;
        }

        /// <summary>
        /// Removes only the terminal's IEM link; its mic link is not touched. Returns false when no
        /// terminal matches or the device delete fails. An id of -1 means no link is assigned, and
        /// a link that IsAudioLinkGrouped reports as grouped is left in place; both cases return
        /// true without contacting the device.
        /// </summary>
        public async Task<bool> UnsetAudioLinksFromMt(BaseStationDto baseStation, int mtUid)
        {
            // Find returns the first match, so duplicate MtUids resolve to the first terminal in
            // the list.
            MobileTerminalDto? mtDto = baseStation.MobileTerminals.Find(x => x.MtUid == mtUid);

            if (mtDto is null)
            {
                _logger.LogInformation("Couldn't find mobile terminal with uid {MtUid}", mtUid);

                return false;
            }

            int iemAudioLink = mtDto.IemAudiolinkId;
            bool isAudioLinkGrouped = baseStation.IsAudioLinkGrouped(iemAudioLink);

            if (iemAudioLink != -1 && isAudioLinkGrouped is false)
            {
                ResponseResult<bool> result = await _deviceCommunicationAdapter.DeleteAudioLink(baseStation.IpAddress, iemAudioLink);

                if (result.ErrorType != ErrorType.None)
                {
                    _logger.LogInformation("Couldn't delete iemAudioLink with index {IemAudioLink} for basestation {IpAddress}", iemAudioLink, baseStation.IpAddress);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The index must exist in the stored link list before the device is asked to delete it.
        /// The adapter's result is returned unchanged, so device-side errors reach the caller as
        /// they are.
        /// </summary>
        public async Task<ResponseResult<bool>> DeleteAsync(int baseStationId, int index)
        {
            BaseStationDto? baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);

            if (baseStationDto is null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }

            // SingleOrDefault throws if two stored links share the same index rather than picking
            // one.
            AudioLinkDto? audioLinkDto = baseStationDto.AudioLinks.SingleOrDefault(al => al.Index == index);

            if (audioLinkDto is not null)
            {
                return await _deviceCommunicationAdapter.DeleteAudioLink(baseStationDto.IpAddress, index);
            }

            return _errorsFactory.AudioLinkIsNotFound<bool>(index);
        }

        /// <summary>
        /// Uses the same lookup as DeleteAsync, keyed by AudiolinkId, and sends the whole update
        /// object to the device.
        /// </summary>
        public async Task<ResponseResult<bool>> UpdateAsync(int baseStationId, AudioLinkUpdate audioLinkUpdate)
        {
            BaseStationDto? baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);

            if (baseStationDto is null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }

            AudioLinkDto? audioLinkDto = baseStationDto.AudioLinks.SingleOrDefault(al => al.Index == audioLinkUpdate.AudiolinkId);

            if (audioLinkDto is not null)
            {
                return await _deviceCommunicationAdapter.UpdateAudioLink(baseStationDto.IpAddress, audioLinkUpdate.AudiolinkId, audioLinkUpdate);
            }

            return _errorsFactory.AudioLinkIsNotFound<bool>(audioLinkUpdate.AudiolinkId);
        }

        /// <summary>
        /// Fails with a message key when the base station is missing, when no link identifier is
        /// free, or when the terminal is missing or has no MtUid. The identifier is stamped onto
        /// audioLinkCreate before the terminal check, so the object is modified even when the call
        /// then fails. audioIndex is used only for IEM links.
        /// </summary>
        public async Task<ResponseResult<bool>> CreateAsync(int baseStationId, int mobileTerminalId, bool isIem, AudioLinkCreate audioLinkCreate, int? audioIndex = null)
        {
            BaseStationDto? baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);

            if (baseStationDto is null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }

            // An unset identifier means the base station has no free link id left, which is
            // reported as the maximum number reached.
            AudioLinkIdentifier audioLinkIdentifier = baseStationDto.GetNextAudioLinkIdentifier();

            if (audioLinkIdentifier.IsUnset())
            {
                return ResponseResult.Fail<bool>("api_error_audio_link_max_number_reached");
            }

            audioLinkCreate.SetAudioLinkId(audioLinkIdentifier);

            // Matches on MobileTerminalId, whereas UnsetAudioLinksFromMt matches on MtUid.
            MobileTerminalDto? mtDto = baseStationDto.MobileTerminals.SingleOrDefault(x => x.MobileTerminalId == mobileTerminalId);

            // Covers both a missing terminal and a terminal without a uid, so the helper methods
            // below can read MtUid.Value.
            if(mtDto?.MtUid == null)
            {
                return ResponseResult.Fail<bool>("api_error_mobile_terminal_with_uid_not_found");
            }

            if (isIem)
            {
                return await CreateIemAudioLink(audioLinkCreate, mtDto, baseStationDto, audioLinkIdentifier, audioIndex);
            }

            return await CreateMicAudioLink(audioLinkCreate, mtDto, baseStationDto, audioLinkIdentifier);
        }

        /// <summary>
        /// Before touching the device, rejects a terminal that already has a mic link (id above -1)
        /// and any mode that is not mono. It then creates the link, assigns it to the terminal, and
        /// routes it to an output, stopping at the first step that fails.
        /// </summary>
        private async Task<ResponseResult<bool>> CreateMicAudioLink(
            AudioLinkCreate audioLinkCreate,
            MobileTerminalDto mt,
            BaseStationDto baseStation,
            AudioLinkIdentifier audioLinkId)
        {
            if (mt.MicAudiolinkId > -1)
            {
                return ResponseResult.Fail<bool>("api_error_audio_link_already_created");
            }

            if (SSCv2AudioLinkMode.IsMono(audioLinkCreate.Mode) is false)
            {
                return ResponseResult.Fail<bool>("api_error_audio_link_mode_is_not_supported");
            }

            // On failure the adapter result is returned as is, and the terminal has not been
            // changed yet.
            ResponseResult<bool> result = await _deviceCommunicationAdapter.CreateAudioLink(baseStation.IpAddress, audioLinkCreate);

            if (result.ErrorType != ErrorType.None)
            {
                return result;
            }

            ResponseResult<bool> updateMicAudioLink = await _deviceCommunicationAdapter.UpdateMobileTerminal(baseStation.IpAddress, mt.MtUid.Value, new MobileTerminalUpdate(mt.MtUid.Value)
            {
                MicAudioLink = audioLinkId.AudioLinkId,
            });

            if(updateMicAudioLink.ErrorType != ErrorType.None)
            {
                return ResponseResult.Fail<bool>("api_error_cannot_assign_audio_link_to_mt");
            }

            // -1 means every output is in use. The link and its assignment are kept, and the call
            // returns Ok with the occupancy key as its message.
            int recorderIndex = baseStation.GetFreeOutputIndex();

            if (recorderIndex == -1)
            {
                return ResponseResult.Ok(true, "api_error_audio_channels_are_occupied");
            }

            ResponseResult<bool> response = await _deviceCommunicationAdapter.UpdateAudioOutput(
                baseStation.IpAddress, recorderIndex, new(audioLinkId.AudioLinkId, null, null, null, audioOutputIndex: recorderIndex));

            // A routing failure is only logged, so the method returns Ok(true) either way.
            if (response.ErrorType != ErrorType.None)
            {
                _logger.LogError("Couldn't assign audio link to audio output, {Result}", response.Message);
            }

            return ResponseResult.Ok(true);
        }

        /// <summary>
        /// Unlike the mic path, there is no check for an existing IEM link and no restriction on
        /// mode. Stereo only affects which input is searched for.
        /// </summary>
        private async Task<ResponseResult<bool>> CreateIemAudioLink(
            AudioLinkCreate audioLinkCreate,
            MobileTerminalDto mt,
            BaseStationDto baseStation,
            AudioLinkIdentifier audioLinkIdentifier,
            int? audioIndex = null)
        {
            ResponseResult<bool> audioLinkResult = await _deviceCommunicationAdapter.CreateAudioLink(baseStation.IpAddress, audioLinkCreate);

            if (audioLinkResult.ErrorType != ErrorType.None)
            {
                return audioLinkResult;
            }

            ResponseResult<bool> updateIemAudioLinkResult = await _deviceCommunicationAdapter.UpdateMobileTerminal(baseStation.IpAddress, mt.MtUid.Value, new MobileTerminalUpdate(mt.MtUid.Value)
            {
                IemAudioLink = audioLinkIdentifier.AudioLinkId
            });

            if (updateIemAudioLinkResult.ErrorType != ErrorType.None)
            {
                return ResponseResult.Fail<bool>("api_error_cannot_assign_audio_link_to_mt");
            }

            bool isStereo = SSCv2AudioLinkMode.IsStereo(audioLinkCreate.Mode);
            // A caller-supplied audioIndex is used as given and replaces the search. Otherwise
            // GetFreeInputIndex chooses one, taking isStereo into account. A value of -1 from
            // either source is treated as all inputs occupied.
            int? freeIemIndex = audioIndex ?? baseStation.GetFreeInputIndex(isStereo);

            if (freeIemIndex == -1)
            {
                return ResponseResult.Ok(true, "api_error_audio_channels_are_occupied");
            }

            // Routes the link to the chosen input using the base station's default audio input
            // interface.
            AudioInputUpdate audioInputUpdate = new(audioLinkIdentifier.AudioLinkId, baseStation.DefaultAudioInputInterface, null, freeIemIndex.Value);

            ResponseResult<bool> response = await _deviceCommunicationAdapter.UpdateAudioInput(baseStation.IpAddress, freeIemIndex.Value, audioInputUpdate);

            if (response.ErrorType != ErrorType.None)
            {
                _logger.LogError("Couldn't assign audio link to audio input, {Result}", response.Message);
            }

            return ResponseResult.Ok(true);
        }
    }
}
