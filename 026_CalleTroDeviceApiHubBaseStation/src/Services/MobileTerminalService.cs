/*
 * Pairs, unpairs, removes and reconfigures the mobile terminals attached to a base station, and
 * moves groups of them onto a shared in-ear-monitor audio link. Each public method first loads the
 * base station by id from the repository and returns a not-found result when it is missing. It
 * then sends commands to that station's IpAddress through the communication adapter. Pairing and
 * unpairing publish an event on the bus only after the device calls have been made. Throughout, an
 * audio link id of -1 means the terminal has no link.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Base;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.BaseStation.Application.Extensions;
using MassTransit;
using Microsoft.Extensions.Logging;
using CalleTro.Contracts.MobileTerminals;
using CalleTro.Contracts.BaseStation;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public class MobileTerminalService : DeviceBaseCreator, IMobileTerminalService
{
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IErrorsFactory _errorsFactory;
    /// <summary>
    /// Used only to publish MobileTerminalAddedEvent and MobileTerminalUnpairedEvent, each after
    /// the device-side work has succeeded or been sent.
    /// </summary>
    private readonly IBus _busPublisher;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;

    public MobileTerminalService(ILogger<MobileTerminalService> logger,
        IDeviceApiHubRepository deviceApiHubRepository,
        IErrorsFactory errorsFactory,
        IBus busPublisher,
        IDeviceCommunicationAdapter deviceCommunicationAdapter) : base(logger)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
        _errorsFactory = errorsFactory;
        _busPublisher = busPublisher;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
    }

    /// <summary>
    /// The uid must appear in the station's PairableDevices list, not in MobileTerminals. The
    /// returned value is the MobileTerminalId of the new terminal, and the same id goes into the
    /// published event.
    /// </summary>
    public Task<ResponseResult<int>> PairMobileTerminal(int baseStationId, int uid)
    {
        return CheckForExceptions(async () =>
        {
            var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
            if (baseStationDto is null)
            {
                return ResponseResult.Fail<int>(BuildingBlocks.Contracts.Resources.ApiErrorResource.ApiErrorBaseStationDoesNotExistInDb);
            }

            var pairableDevice = baseStationDto!.PairableDevices.Find(x => x.Uid == uid);
            if (pairableDevice is null)
            {
                return ResponseResult.Fail<int>($"Pairable device with uid: {uid} has not been found");
            }

            var createMtResult =
                await _deviceCommunicationAdapter.CreateMobileTerminal(baseStationDto.IpAddress, pairableDevice.Uid);

            // Any non-Ok adapter result stops pairing before an id is chosen or an event
            // published. Its error type, message and HTTP error pass through with a value of 0.
            if (createMtResult.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.Ok)
            {
                return ResponseResult.MapResponse<int>(createMtResult.ErrorType, createMtResult.Message,
                    createMtResult.HttpError, 0);
            }

            // A fresh BaseStationDto holding only the id and uid of each existing terminal is
            // built so CreatePlaceholderMtWithUid works on that copy rather than on the loaded
            // station.
            var mt = new BaseStationDto
            {
                MobileTerminals = baseStationDto.MobileTerminals.Select(mt => new MobileTerminalDto
                {
                    MobileTerminalId = mt.MobileTerminalId,
                    MtUid = mt.MtUid
                }).ToList()
            }.CreatePlaceholderMtWithUid(pairableDevice.Uid);

            await _busPublisher.Publish(
                new MobileTerminalAddedEvent(baseStationDto.ProductionId, baseStationId, mt.MobileTerminalId));

            return ResponseResult.Ok(mt.MobileTerminalId);
        });
    }

    /// <summary>
    /// Puts the terminals named in request.MtIds onto the lead terminal's IEM audio link, but only
    /// those on the lead's RF channel. Ids not on the station, or on another channel, are skipped
    /// without an error.
    /// </summary>
    public Task<ResponseResult<bool>> GroupMobileTerminals(int baseStationId, GroupMobileTerminalsRequest request)
    {
        return CheckForExceptions(async () =>
        {
            var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
            if (baseStationDto is null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }

            var leadMt =
                baseStationDto.MobileTerminals.Find(x => request.LeadMtId == x.MobileTerminalId);
            if (leadMt is null)
            {
                return _errorsFactory.MobileTerminalNotFound<bool>(request.LeadMtId);
            }

            // The lead must already own an IEM audio link, since that link is what the others are
            // moved onto.
            if (leadMt.IemAudiolinkId == -1)
            {
                return ResponseResult.NotFound<bool>(
                    BuildingBlocks.Contracts.Resources.ApiErrorResource.ApiErrorIemAudioLinkIndexIsNotValid);
            }

            var leadMtAudioLinkId = leadMt.IemAudiolinkId;

            // If the lead's own id is in MtIds, it matches here too, because it shares its own RF
            // channel.
            var mtInSameRfChannel = baseStationDto.MobileTerminals.Where(x =>
                request.MtIds.Contains(x.MobileTerminalId) &&
                x.RfChannel == leadMt.RfChannel).ToList();

            if (mtInSameRfChannel.Count <= 0)
            {
                return ResponseResult.NotFound<bool>(BuildingBlocks.Contracts.Resources.ApiErrorResource
                    .ApiErrorIemGroupingNoGroupableMobileTerminals);
            }

            // When every candidate is already on the lead's link there is nothing to move, and
            // this reports the same error as an empty candidate list.
            var groupableMts = mtInSameRfChannel.Where(x => x.IemAudiolinkId != leadMtAudioLinkId)
                .ToList();
            if (groupableMts.Count <= 0)
            {
                return ResponseResult.NotFound<bool>(BuildingBlocks.Contracts.Resources.ApiErrorResource
                    .ApiErrorIemGroupingNoGroupableMobileTerminals);
            }

            // Picks the first groupable terminal that has a link; stays -1 if none do. Example:
            // lead on link 3, candidates on links 5, -1 and 5 gives a source link of 5.
            var sourceAudioLink = groupableMts.Find(x => x.IemAudiolinkId != -1)?.IemAudiolinkId ?? -1;

            var mtsOnSourceAudioLink = baseStationDto.MobileTerminals.Where(x =>
                    x.IemAudiolinkId == sourceAudioLink)
                .ToList();

            // True only when every terminal on the source link was named in the request. Example:
            // link 5 is shared by terminals 10 and 11 and MtIds is {10}; terminal 11 is not named,
            // so the result is false and link 5 is kept for it.
            var shouldRemoveAudioLink = !mtsOnSourceAudioLink.Exists(x => !request.MtIds.Contains(x.MobileTerminalId));

            // Iterates mtInSameRfChannel rather than groupableMts, so terminals already on the
            // lead's link are passed in as well; the helper returns early for them. Calls run one
            // after another, and their adapter results are not inspected before Ok(true) is
            // returned.
            foreach (var mobileTerminal in mtInSameRfChannel)
            {
                await UpdateMobileTerminalIemAudioLink(baseStationDto, mobileTerminal, leadMt,
                    leadMtAudioLinkId, shouldRemoveAudioLink);
            }

            return ResponseResult.Ok(true);
        });
    }

    /// <summary>
    /// For one terminal, first deletes its current IEM link if it has one, that link differs from
    /// the lead's, and shouldRemoveAudioLink is set. It then points the terminal at the lead's link
    /// unless it is already there. MtUid must have a value.
    /// </summary>
    private async Task UpdateMobileTerminalIemAudioLink(BaseStationDto baseStationDto,
        MobileTerminalDto mobileTerminal, MobileTerminalDto leadMt, int leadMtAudioLinkId, bool shouldRemoveAudioLink)
    {
        if (mobileTerminal.IemAudiolinkId > -1 && mobileTerminal.IemAudiolinkId != leadMtAudioLinkId &&
            shouldRemoveAudioLink)
        {
            await _deviceCommunicationAdapter.DeleteAudioLink(baseStationDto.IpAddress, mobileTerminal.IemAudiolinkId);
        }

        if (mobileTerminal.IemAudiolinkId == leadMtAudioLinkId)
        {
            return;
        }

        await _deviceCommunicationAdapter.UpdateMobileTerminal(baseStationDto.IpAddress, mobileTerminal.MtUid!.Value,
            new MobileTerminalUpdate(mobileTerminal.MtUid!.Value)
            {
                IemAudioLink = leadMt.IemAudiolinkId
            });
    }

    /// <summary>
    /// Releases a terminal's audio links without deleting the terminal itself and without
    /// publishing an event.
    /// </summary>
    public Task<ResponseResult<bool>> RemoveMobileTerminal(int baseStationId, int mobileTerminalId)
    {
        return CheckForExceptions(async () =>
        {
            var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
            if (baseStationDto is null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }

            var mt = baseStationDto.MobileTerminals.Find(x => x.MobileTerminalId == mobileTerminalId);
            if (mt == null)
            {
                return _errorsFactory.MobileTerminalNotFound<bool>(mobileTerminalId);
            }

            if (mt.IemAudiolinkId != -1)
            {
                // A grouped link is still used by other terminals. Only this terminal is detached,
                // by setting its IemAudioLink to -1, instead of deleting the link.
                if (!baseStationDto.IsAudioLinkGrouped(mt.IemAudiolinkId))
                {
                    await _deviceCommunicationAdapter.DeleteAudioLink(baseStationDto.IpAddress, mt.IemAudiolinkId);
                }
                else
                {
                    await _deviceCommunicationAdapter.UpdateMobileTerminal(baseStationDto.IpAddress, mt.MtUid!.Value,
                        new MobileTerminalUpdate(mt.MtUid!.Value)
                        {
                            IemAudioLink = -1
                        });
                }
            }

            // Microphone links are deleted whenever present, with no grouping check.
            if (mt.MicAudiolinkId != -1)
            {
                await _deviceCommunicationAdapter.DeleteAudioLink(baseStationDto.IpAddress, mt.MicAudiolinkId);
            }

            return ResponseResult.Ok(true);
        });
    }

    /// <summary>
    /// Runs outside CheckForExceptions. If the request is null, every optional field sent to the
    /// device is null, as are the name and mic line selection passed to the constructor.
    /// </summary>
    public async Task<ResponseResult<MobileTerminalDto>> UpdateMobileTerminal(int baseStationId, int mobileTerminalId,
        MobileTerminalUpdateRequest requestMobileTerminalUpdate)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<MobileTerminalDto>(baseStationId);
        }

        var mt = baseStationDto.MobileTerminals.Find(x => x.MobileTerminalId == mobileTerminalId);
        if (mt is null)
        {
            return _errorsFactory.MobileTerminalNotFound<MobileTerminalDto>(mobileTerminalId);
        }

        var updateMt = await _deviceCommunicationAdapter.UpdateMobileTerminal(baseStationDto.IpAddress, mt.MtUid!.Value,
            new MobileTerminalUpdate(mt.MtUid!.Value, requestMobileTerminalUpdate?.Name,
                requestMobileTerminalUpdate?.MicLineSelection)
            {
                RfChannel = requestMobileTerminalUpdate?.RfChannel,
                IemAudioLink = requestMobileTerminalUpdate?.IemAudioLink,
                MicAudioLink = requestMobileTerminalUpdate?.MicAudioLink,
                Identify = requestMobileTerminalUpdate?.Identify,
                HeadphoneVolume = requestMobileTerminalUpdate?.HeadphoneVolume,
                HeadphoneVolumeMin = requestMobileTerminalUpdate?.HeadphoneVolumeMin,
                HeadphoneVolumeMax = requestMobileTerminalUpdate?.HeadphoneVolumeMax,
                HeadphoneBalance = requestMobileTerminalUpdate?.HeadphoneBalance,
                MicPreampGain = requestMobileTerminalUpdate?.MicPreampGain,
                MicLowCut = requestMobileTerminalUpdate?.MicLowCut,
                MicTestToneEnabled = requestMobileTerminalUpdate?.MicTestToneEnabled,
                MicTestToneLevel = requestMobileTerminalUpdate?.MicTestToneLevel,
                CableEmulation = requestMobileTerminalUpdate?.CableEmulation,
            });

        if (updateMt.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.Ok)
        {
            // On failure the in-memory terminal is returned unchanged alongside the mapped error.
            return ResponseResult.MapResponse(updateMt.ErrorType, updateMt.Message, updateMt.HttpError, mt);
        }

        // The loaded DTO is changed only after the device accepted the update, so the returned
        // object mirrors what was sent.
        mt.Update(requestMobileTerminalUpdate);

        return ResponseResult.Ok(mt);
    }

    /// <summary>
    /// Forwards the adapter's result unchanged once the station exists; no terminal is looked up.
    /// </summary>
    public async Task<ResponseResult<bool>> StartFirmwareUpdate(int baseStationId)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        return await _deviceCommunicationAdapter.StartMobileTerminalsFirmwareUpdate(baseStationDto.IpAddress);
    }

    /// <summary>
    /// Same shape as StartFirmwareUpdate, clearing the firmware state instead.
    /// </summary>
    public async Task<ResponseResult<bool>> ClearState(int baseStationId)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        return await _deviceCommunicationAdapter.ClearMobileTerminalsFirmwareState(baseStationDto.IpAddress);
    }

    /// <summary>
    /// Looks the terminal up by its MtUid, not by MobileTerminalId, and the not-found error is
    /// given the uid. A grouped IEM link is left in place because the terminal itself is deleted
    /// afterwards.
    /// </summary>
    public Task<ResponseResult<bool>> UnPairMobileTerminal(int baseStationId, int uid)
    {
        return CheckForExceptions(async () =>
        {
            var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
            if (baseStationDto is null)
            {
                return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
            }

            var mt = baseStationDto.MobileTerminals.Find(x => x.MtUid == uid);

            if (mt == null)
            {
                return _errorsFactory.MobileTerminalNotFound<bool>(uid);
            }

            if (mt.IemAudiolinkId != -1 && !baseStationDto.IsAudioLinkGrouped(mt.IemAudiolinkId))
            {
                await _deviceCommunicationAdapter.DeleteAudioLink(baseStationDto.IpAddress, mt.IemAudiolinkId);
            }

            if (mt.MicAudiolinkId != -1)
            {
                await _deviceCommunicationAdapter.DeleteAudioLink(baseStationDto.IpAddress, mt.MicAudiolinkId);
            }

            // The links are released before the terminal is deleted. The event carries the
            // station's own Id and the terminal's MobileTerminalId found above.
            await _deviceCommunicationAdapter.DeleteMobileTerminal(baseStationDto.IpAddress, uid);
            await _busPublisher.Publish(new MobileTerminalUnpairedEvent(baseStationDto.ProductionId,
                baseStationDto.Id, mt.MobileTerminalId));

            return ResponseResult.Ok(true);
        });
    }
}
