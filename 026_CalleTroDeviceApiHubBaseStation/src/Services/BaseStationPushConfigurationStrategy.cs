/*
 * Prepares a base station at a given IP address for a production by wiping its device-side
 * configuration, then reading the device back and storing it. Configure first runs
 * CleanBsConfiguration, which calls helpers in a fixed order: mobile terminal defaults, audio link
 * deletion, antenna unbinding with RF channel reset, mobile terminal unpairing, audio interface
 * reset, and word clock reset. Except for the mobile terminal defaults, a failing step ends the
 * chain, and several steps publish an ErrorNotification on the bus before returning false. Once
 * cleaning succeeds, the device is fetched, saved with the production id, and announced with a
 * NewDeviceAddedEvent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalleTro.BuildingBlocks.Contracts.Constants;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Contracts.BaseStation;
using CalleTro.Contracts.Notifications.Generic;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

/// <summary>
/// The only state is the injected collaborators, and every call works from the IP address it is
/// given, so one instance can serve any number of base stations.
/// </summary>
public class BaseStationPushConfigurationStrategy : IBaseStationConfigurationStrategy
{
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly IAntennaPortService _antennaPortService;
    private readonly IBus _busPublisher;
    private readonly ILogger<BaseStationPushConfigurationStrategy> _logger;

    public BaseStationPushConfigurationStrategy(IDeviceApiHubRepository deviceApiHubRepository,
        IDeviceCommunicationAdapter deviceCommunicationAdapter, IAntennaPortService antennaPortService,
        IBus busPublisher, ILogger<BaseStationPushConfigurationStrategy> logger)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _antennaPortService = antennaPortService;
        _busPublisher = busPublisher;
        _logger = logger;
    }

    /// <summary>
    /// Cleaning must succeed before the device is read, so the stored record reflects the wiped
    /// device. Every cleaning failure comes back as the same generic message; the specific cause
    /// appears only on the bus or in the log.
    /// </summary>
    public async Task<ResponseResult<BaseStationDto>> Configure(string ipAddress, int productionId)
    {
        // CleanBsConfiguration only ever returns Ok(true) or a Fail, so any error type other than
        // None means one of its steps failed.
        if ((await CleanBsConfiguration(ipAddress)).ErrorType != ErrorType.None)
            return ResponseResult.Fail<BaseStationDto>(ResponseMessagesApi.ApiErrorBaseStationCleaningConfigurationFailed);

        var getBaseStationResult = await _deviceCommunicationAdapter.GetBaseStation(ipAddress);
        var baseStation = getBaseStationResult.Data;

        // Only Data is checked, not ErrorType: an adapter result with no base station is treated
        // as an unreachable device.
        if (baseStation is null)
            return ResponseResult.Fail<BaseStationDto>(ResponseMessagesApi.ApiErrorBaseStationCannotConnectWithDevice);

        // The production id is set before AddBaseStation so that the stored row is linked to the
        // production.
        baseStation.ProductionId = productionId;
        var dbBaseStationId = await _deviceApiHubRepository.AddBaseStation(baseStation);

        // The repository returns 0 when nothing was created; the event is then not published and
        // the device stays cleaned but unregistered.
        if (dbBaseStationId == 0)
            return ResponseResult.Fail<BaseStationDto>(ResponseMessagesApi.ApiErrorBaseStationWasNotCreatedInDb);

        // Copying the database id onto the DTO means the caller gets the same id that the event
        // carries.
        baseStation.Id = dbBaseStationId;

        await _busPublisher.Publish(new NewDeviceAddedEvent(productionId,
            dbBaseStationId,
            baseStation.DeviceModel,
            []));

        return ResponseResult.Ok(baseStation);
    }

    /// <summary>
    /// Order matters: terminal defaults are written while the terminals are still paired, because
    /// UnpairAllMts later deletes them and nothing would be left to reset. Steps stop at the first
    /// failure, so later settings stay as they were and the device can be left partly cleaned.
    /// </summary>
    private async Task<ResponseResult<bool>> CleanBsConfiguration(string ipAddress)
    {
        // The result is awaited but never checked; failures in this step are only logged and do
        // not stop cleaning.
        await SetDefaultValueMobileTerminals(ipAddress);

        var isAudioLinkDeleted = await DeleteAllAudioLinks(ipAddress);
        if (isAudioLinkDeleted is false)
            return ResponseResult.Fail<bool>(ResponseMessagesApi.ApiErrorBaseStationCleaningConfigurationFailed);

        var isRfChannelSetToDefaultState = await UnbindAntennasAndSetRfChannelsToDefault(ipAddress);
        if (isRfChannelSetToDefaultState is false)
            return ResponseResult.Fail<bool>(ResponseMessagesApi.ApiErrorBaseStationCleaningConfigurationFailed);

        var isUnpairedAllMts = await UnpairAllMts(ipAddress);
        if (isUnpairedAllMts is false)
            return ResponseResult.Fail<bool>(ResponseMessagesApi.ApiErrorBaseStationCleaningConfigurationFailed);

        var audioInterfaceSet = await SetDefaultAudioInterfaceSettings(ipAddress);

        if (audioInterfaceSet is false)
            return ResponseResult.Fail<bool>(ResponseMessagesApi.ApiErrorBaseStationCleaningConfigurationFailed);

        var wordClockSet = await ResetWordClockSettings(ipAddress);

        if (wordClockSet is false)
            return ResponseResult.Fail<bool>(ResponseMessagesApi.ApiErrorBaseStationCleaningConfigurationFailed);

        return ResponseResult.Ok(true);
    }

    /// <summary>
    /// Both resets are awaited before the results are combined, so the outputs are reset even when
    /// the inputs failed. If both fail, two notifications are published.
    /// </summary>
    private async Task<bool> SetDefaultAudioInterfaceSettings(string ipAddress)
    {
        var bsDefaultAudioInputInterface = await SetDefaultAudioInputInterface(ipAddress);

        var bsDefaultAudioOutputInterface = await SetDefaultAudioOutputInterface(ipAddress);


        return bsDefaultAudioInputInterface && bsDefaultAudioOutputInterface;
    }

    private async Task<bool> SetDefaultAudioInputInterface(string ipAddress)
    {
        var updateResult = true;
        // Channels 0 to 31 are reset to the Mic source, with the loop index passed both as the
        // channel and as the last constructor argument. The loop stops at the first failing
        // channel, so if channel 5 fails, channels 6 to 31 are left untouched.
        for (var i = 0; i < 32; i++)
        {
            var resetInputResult = await _deviceCommunicationAdapter.UpdateAudioInput(ipAddress, i,
                new AudioInputUpdate(-1, AudioChannelSource.Mic, null, i));

            if (resetInputResult.ErrorType == ErrorType.None)
                continue;

            updateResult= false;
            break;
        }

        if (updateResult is false)
        {
            await _busPublisher.Publish(
                ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileDefaultAudioInterface));
            return false;
        }

        return true;
    }

    private async Task<bool> SetDefaultAudioOutputInterface(string ipAddress)
    {
        var updateResult = true;

        // The same 32-channel loop as for inputs, setting all three mode fields to the text of
        // CommandMode.Active; it also stops at the first failing channel.
        for (var i = 0; i < 32; i++)
        {
            var resetOutputResult = await _deviceCommunicationAdapter.UpdateAudioOutput(ipAddress, i,
                new AudioOutputUpdate(-1, CommandMode.Active.ToString(), CommandMode.Active.ToString(),
                    CommandMode.Active.ToString(), i));

            if (resetOutputResult.ErrorType == ErrorType.None)
                continue;

            updateResult = false;
            break;
        }

        if (updateResult is false)
        {
            await _busPublisher.Publish(
                ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileDefaultAudioInterface));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Three clock sources are set in sequence: word clock output to Internal, MADI 1 output to the
    /// MADI 1 input, and MADI 2 output to the MADI 2 input. Each failure publishes its own message
    /// and skips the remaining sources.
    /// </summary>
    private async Task<bool> ResetWordClockSettings(string ipAddress)
    {
        var updateWordClockOutputResult =
            await _deviceCommunicationAdapter.UpdateWordClockOutputClockSource(ipAddress, AudioInterfaceSource.Internal.ToString());

        if (updateWordClockOutputResult.ErrorType != ErrorType.None)
        {
            await _busPublisher.Publish(
                ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileSettingUpWordClockOutputClockSource));
            return false;
        }

        var updateMadi1ClockSource = await _deviceCommunicationAdapter.UpdateMadi1OutputClockSource(ipAddress,
            AudioInterfaceSource.Madi1Input.ToString());

        if (updateMadi1ClockSource.ErrorType != ErrorType.None)
        {
            await _busPublisher.Publish(
                ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileSettingUpMadi1OutputClockSource));

            return false;
        }

        var updateMadi2ClockSource = await _deviceCommunicationAdapter.UpdateMadi2OutputClockSource(ipAddress,
            AudioInterfaceSource.Madi2Input.ToString());

        if (updateMadi2ClockSource.ErrorType != ErrorType.None)
        {
            await _busPublisher.Publish(
                    ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileSettingUpMadi2OutputClockSource));
            return false;
        }

        return true;
    }

    /// <summary>
    /// A best-effort step that never signals failure. A fetch error, null data or an empty list
    /// returns silently. Terminals without an MtUid are skipped, so three terminals with one null
    /// uid lead to two updates. Each failed update is logged and the loop moves on.
    /// </summary>
    private async Task SetDefaultValueMobileTerminals(string ipAddress)
    {
        var getMts = await _deviceCommunicationAdapter.GetMobileTerminals(ipAddress);

        if (getMts.ErrorType != ErrorType.None || getMts.Data is null)
            return;

        var mobileTerminals = getMts.Data.ToList();

        if(mobileTerminals.Count == 0)
            return;

        foreach (var mtUid in mobileTerminals
                     .Where(mt => mt.MtUid is not null)
                     .Select(mt => mt.MtUid!.Value))
        {
            var mobileTerminalUpdate = new MobileTerminalUpdate(mtUid);
            mobileTerminalUpdate.SetDefaultValues();
            var updateResult = await _deviceCommunicationAdapter.UpdateMobileTerminal(ipAddress, mtUid, mobileTerminalUpdate);

            if(updateResult.ErrorType != ErrorType.None)
                _logger.LogError("Error while updating default value for MT uid: {MtUid}, {HttpError}, {Message}",
                    mtUid, updateResult.HttpError, updateResult.Message);
        }
    }

    /// <summary>
    /// A fetch error or null data fails without a notification, while an empty list counts as
    /// success.
    /// </summary>
    private async Task<bool> UnpairAllMts(string ipAddress)
    {
        var getMts = await _deviceCommunicationAdapter.GetMobileTerminals(ipAddress);

        if (getMts.ErrorType != ErrorType.None || getMts.Data is null)
            return false;

        var mobileTerminals = getMts.Data.ToList();

        if (mobileTerminals.Count == 0)
            return true;

        var isUnresolvedError = false;
        // Terminals without an MtUid are skipped rather than treated as errors. The first failed
        // delete stops the loop, and a single notification is published after it.
        foreach (var mt in mobileTerminals.Where(m => m.MtUid is not null))
        {
            var deleteMobileTerminal =
                await _deviceCommunicationAdapter.DeleteMobileTerminal(ipAddress, mt.MtUid!.Value);

            if (deleteMobileTerminal.ErrorType == ErrorType.None)
                continue;
            
            isUnresolvedError = true;
            break;
        }


        if (isUnresolvedError is false)
            return true;
        await _busPublisher.Publish(ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileUnpairingMobileTerminals));
        return false;

    }

    /// <summary>
    /// A fetch error is logged and fails without a notification. Only ports with at least one
    /// binding that is set or scanning are reset. Null data leaves the filtered list null, which
    /// fails with a warning, while an empty filtered list resets nothing and goes straight on to
    /// the RF channels.
    /// </summary>
    private async Task<bool> UnbindAntennasAndSetRfChannelsToDefault(string ipAddress)
    {
        var getPortsResult = await _deviceCommunicationAdapter.GetAntennaPorts(ipAddress);

        if (getPortsResult.ErrorType != ErrorType.None)
        {
            _logger.LogError("Antenna ports could not be fetched");
            return false;
        }

        var antennaPorts = getPortsResult.Data?.Where(ap => ap.Bindings.Exists(apb => apb.Binding.IsSet || apb.Binding.IsScanning)).ToList();

        if (antennaPorts is null)
        {
            _logger.LogWarning("Antenna to unbind could not be found");
            return false;
        }

        // Unlike the other loops, this one runs every reset before checking any result, so one
        // failed port does not stop the remaining ports from being reset.
        List<ResponseResult<bool>> results = [];

        foreach (var antennaPort in antennaPorts)
        {
            var resetBindingResult = await _antennaPortService.ResetBinding(ipAddress, antennaPort.Id);

            results.Add(resetBindingResult);
        }

        // Any failed reset publishes one notification and skips both RF channel updates.
        if (results.Where(result => result.ErrorType != ErrorType.None).Any())
        {
            await _busPublisher.Publish(ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileUnbindingAntennas));
            return false;
        }

        // RF channels 0 and 1 are updated in sequence with the TxOff start-up state, a true flag
        // and null for the other three fields. A failure on channel 0 skips channel 1.
        var rfChannel0Update = new RfChannelUpdate(RfChannelIdentifier.RfChannel0, null, null, null, true, RfStateOnStartUp.TxOff.ToString());

        var rfChannel0Result = await _deviceCommunicationAdapter.UpdateRfChannel(ipAddress, RfChannelIdentifier.RfChannel0, rfChannel0Update);
        if (rfChannel0Result.ErrorType != ErrorType.None)
        {
            await _busPublisher.Publish(ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileResettingRfChannel));
            return false;
        }


        var rfChannel1Update = new RfChannelUpdate(RfChannelIdentifier.RfChannel1, null, null, null, true, RfStateOnStartUp.TxOff.ToString());

        var rfChannel1Result = await _deviceCommunicationAdapter.UpdateRfChannel(ipAddress, RfChannelIdentifier.RfChannel1, rfChannel1Update);
        if (rfChannel1Result.ErrorType != ErrorType.None)
        {
            await _busPublisher.Publish(ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileResettingRfChannel));
            return false;
        }

        return true;
    }

    /// <summary>
    /// A fetch error fails without publishing anything, while null or empty data counts as success
    /// because there is nothing to delete.
    /// </summary>
    private async Task<bool> DeleteAllAudioLinks(string ipAddress)
    {
        var audioLinksResult = await _deviceCommunicationAdapter.GetAudioLinks(ipAddress);

        if (audioLinksResult.ErrorType != ErrorType.None)
            return false;

        if (audioLinksResult.Data is null || audioLinksResult.Data.Count == 0)
            return true;

        var allDeleted = true;

        // Links are deleted by their Index, and the first failed delete stops the loop, so the
        // links after it remain on the device.
        foreach (var audioLinkDto in audioLinksResult.Data)
        {
            var deleteAudioLinkResult = await _deviceCommunicationAdapter.DeleteAudioLink(ipAddress, audioLinkDto.Index);

            if (deleteAudioLinkResult.ErrorType == ErrorType.None)
                continue;

            allDeleted = false;
            break;
        }

        if (allDeleted is false)
            await _busPublisher.Publish(ErrorNotification.Create(ResponseMessagesApi.ApiErrorBaseStationCleaningFailedWhileDeletingAudioLinks));

        return allDeleted;
    }
}
