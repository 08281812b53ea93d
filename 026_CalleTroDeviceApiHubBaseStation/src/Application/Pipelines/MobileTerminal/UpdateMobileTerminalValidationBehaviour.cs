/*
 * Validates a mobile terminal update before the MediatR handler runs, stopping at the first
 * failing rule and returning its error instead of calling next. The base station must be online
 * and stored, and the terminal must exist in the stored record with an MtUid and be returned by
 * the device itself. The RF channel, mic audio link and IEM audio link are then checked in that
 * order, against both the stored record and the live terminal state read from the device.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Pipelines.MobileTerminal;

public class UpdateMobileTerminalValidationBehaviour(
    IDeviceCommunicationAdapter deviceCommunicationAdapter,
    IProductionContextService contextService,
    IDeviceApiHubRepository deviceApiHubRepository,
    IErrorsFactory errorsFactory) : IPipelineBehavior<
    UpdateMobileTerminalCommand,
    ResponseResult<MobileTerminalDto>>
{
    public async Task<ResponseResult<MobileTerminalDto>> Handle(
        UpdateMobileTerminalCommand request,
        RequestHandlerDelegate<ResponseResult<MobileTerminalDto>> next,
        CancellationToken cancellationToken)
    {
        var userErrorResponse = await ValidateRequest(request);
        if (userErrorResponse != null)
        {
            return userErrorResponse;
        }

        return await next();
    }

    /// <summary>
    /// Returns null when every check passes; the online check runs before any repository or device
    /// call, and the device read supplies the terminal state that the link checks use.
    /// </summary>
    private async Task<ResponseResult<MobileTerminalDto>?> ValidateRequest(UpdateMobileTerminalCommand request)
    {
        var isDeviceOnline = await contextService.IsDeviceOnline(request.BaseStationId);
        if (!isDeviceOnline)
        {
            // base station is offline
            return ResponseResult.ValidationError<MobileTerminalDto>(null, "api_error_basestation_must_be_online");
        }

        var bsDto = await deviceApiHubRepository.GetBaseStation(request.BaseStationId);
        if (bsDto == null)
        {
            return errorsFactory.BaseStationNotFound<MobileTerminalDto>(request.BaseStationId);
        }

        var dbMobileTerminal = bsDto.MobileTerminals?.Find(x => x.MobileTerminalId == request.MobileTerminalId);
        // MtUid is required because the device is queried by it, not by MobileTerminalId.
        if (dbMobileTerminal == null || !dbMobileTerminal.MtUid.HasValue)
        {
            return errorsFactory.MobileTerminalNotFound<MobileTerminalDto>(request.MobileTerminalId);
        }

        // check bs has this mobileterminal
        var mobileTerminalResponse =
            await deviceCommunicationAdapter.GetMobileTerminal(bsDto.IpAddress, dbMobileTerminal.MtUid.Value);
        // Passes only when the adapter returns a response with non-null Data; that live terminal
        // becomes currentMobileTerminal for the later checks.
        if (mobileTerminalResponse is not { Data: { } currentMobileTerminal })
        {
            return errorsFactory.MobileTerminalNotFound<MobileTerminalDto>(request.MobileTerminalId);
        }

        var response = ValidateRfChannel(request);
        if (response != null)
        {
            return response;
        }

        response = ValidateMicAudioLink(request, bsDto, dbMobileTerminal, currentMobileTerminal);
        if (response != null)
        {
            return response;
        }

        // The last check; its null result means the whole request is valid.
        return ValidateIemAudioLink(request, bsDto, currentMobileTerminal);
    }
    
    private ResponseResult<MobileTerminalDto>? ValidateRfChannel(UpdateMobileTerminalCommand request)
    {
        // Lifted comparisons are false when the update or its RfChannel is null, so an omitted
        // channel passes; only 0 and 1 are accepted, so 2 or -1 fails.
        if (request.MobileTerminalUpdate?.RfChannel < 0 || request.MobileTerminalUpdate?.RfChannel > 1)
        {
            return errorsFactory.RfChannelNotFound<MobileTerminalDto>(request.MobileTerminalUpdate.RfChannel.Value);
        }

        return null;
    }

    private static ResponseResult<MobileTerminalDto>? ValidateMicAudioLink(
        UpdateMobileTerminalCommand request,
        BaseStationDto baseStationDto,
        MobileTerminalDto dbMobileTerminal,
        MobileTerminalDto mobileTerminal)
    {
        // A mic link of null or -1 skips all of the mic checks below.
        if (request.MobileTerminalUpdate?.MicAudioLink != null &&
            request.MobileTerminalUpdate.MicAudioLink != -1)
        {
            // Fails if a different terminal, matched by MtUid, already uses this index as its mic
            // link; the terminal being updated is excluded, so re-sending its own link passes.
            if (baseStationDto.MobileTerminals?.Find(x => x.MtUid != dbMobileTerminal.MtUid &&
                                                          x.MicAudiolinkId == request.MobileTerminalUpdate
                                                              ?.MicAudioLink) != null)
            {
                return ResponseResult.ValidationError<MobileTerminalDto>
                ("api_error_mic_audio_link_cannot_be_set_another_mobile_terminal_is_using_it_as_mic_audio_link");
            }

            var audioLink = baseStationDto.AudioLinks?.Find(x =>
                x.Index == request.MobileTerminalUpdate?.MicAudioLink);
            if (audioLink == null)
            {
                return ResponseResult.ValidationError<MobileTerminalDto>("api_error_mic_audio_link_index_is_not_valid");
            }

            // A mic link cannot use a link whose mode is one of the stereo modes.
            if (SSCv2AudioLinkMode.GetStereoModes().Contains(audioLink.Mode))
            {
                return ResponseResult.ValidationError<MobileTerminalDto>
                    ("api_error_mic_audio_link_cannot_be_set_to_stereo_mode");
            }

            // Uses the channel the terminal will be on after the update: the requested RfChannel
            // if given, otherwise the one the device reports; with request channel null, device on
            // 1 and link on 0, the check fails.
            var rfChannel = request.MobileTerminalUpdate?.RfChannel ?? mobileTerminal.RfChannel;
            if (audioLink.RfChannel != rfChannel)
            {
                return ResponseResult.ValidationError<MobileTerminalDto>
                ("api_error_mic_audio_link_cannot_be_added_to_mobile_terminal_on_different_rf_channel");
            }

            // Rejects a request that sets mic and IEM to the same index in one update.
            if (request.MobileTerminalUpdate != null &&
                request.MobileTerminalUpdate.MicAudioLink == request.MobileTerminalUpdate.IemAudioLink)
            {
                return ResponseResult.ValidationError<MobileTerminalDto>
                ("api_error_mic_audio_link_index_cannot_be_equal_to_iem_audio_link_index");
            }

            // Compares with the IEM link the device currently reports, catching a clash that the
            // request alone does not show.
            if (request.MobileTerminalUpdate?.MicAudioLink == mobileTerminal.IemAudiolinkId)
            {
                return ResponseResult.ValidationError<MobileTerminalDto>
                ("api_error_mic_audio_link_cannot_be_set_mobile_terminal_is_using_it_as_iem_audio_link");
            }
        }

        return null;
    }

    private static ResponseResult<MobileTerminalDto>? ValidateIemAudioLink(
        UpdateMobileTerminalCommand request,
        BaseStationDto baseStationDto,
        MobileTerminalDto mobileTerminal)
    {
        // An IEM link of null or -1 skips these checks; otherwise the link must differ from the
        // device's current mic link, exist on the base station and sit on the terminal's resulting
        // RF channel.
        if (request.MobileTerminalUpdate?.IemAudioLink != null &&
            request.MobileTerminalUpdate.IemAudioLink != -1)
        {
            if (request.MobileTerminalUpdate?.IemAudioLink == mobileTerminal.MicAudiolinkId)
            {
                return ResponseResult.ValidationError<MobileTerminalDto>
                ("api_error_iem_audio_link_cannot_be_set_mobile_terminal_is_using_it_as_mic_audio_link");
            }
            var audioLink = baseStationDto.AudioLinks?.Find(x =>
                x.Index == request.MobileTerminalUpdate?.IemAudioLink);
            if (audioLink == null)
            {
                return ResponseResult.ValidationError<MobileTerminalDto>("api_error_iem_audio_link_index_is_not_valid");
            }

            // Resolved as for the mic link: the requested channel first, otherwise the
            // device-reported one.
            var rfChannel = request.MobileTerminalUpdate?.RfChannel ?? mobileTerminal.RfChannel;
            if (audioLink.RfChannel != rfChannel)
            {
                return ResponseResult.ValidationError<MobileTerminalDto>
                ("api_error_iem_audio_link_cannot_be_added_to_mobile_terminal_on_different_rf_channel");
            }
        }

        return null;
    }
}
