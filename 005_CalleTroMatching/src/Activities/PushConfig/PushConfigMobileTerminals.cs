/*
 * Pushes one base station's mobile terminal settings from the database to the device, then copies
 * the device's headphone volumes back into the database. ExecuteActivity loads the base station
 * and reads the device's terminals. It passes both to the comparison service, and the result list
 * drives the later steps in a fixed order: unassign requests, then RF channel and property
 * updates, then default-value requests for every device terminal that has an MtUid. Each device
 * call runs through a resilience pipeline taken from IMatchingResilienceStrategy. Any error
 * response goes to ThrowError with an error key and the id involved. The base station object is
 * changed in memory and saved once at the end.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace CalleTro.Matching.Activities.PushConfig
{
    /// <summary>
    /// The primary constructor passes the adapter, repository and logger to MatchingActivityBase.
    /// _deviceCommunicationAdapter and _deviceApiHubRepository come from there. Only the comparison
    /// service, resilience strategy and logger are kept here.
    /// </summary>
    public class PushConfigMobileTerminals(IDeviceCommunicationAdapter deviceCommunicationAdapter, IDeviceApiHubRepository deviceApiHubRepository, IMobileTerminalComparisonService mobileTerminalComparisonService, IMatchingResilienceStrategy matchingResilienceStrategy, ILogger<PushConfigMobileTerminals> logger) : MatchingActivityBase<MatchingArguments, MatchingLog>(deviceCommunicationAdapter, deviceApiHubRepository, logger)
    {
        private readonly IMobileTerminalComparisonService _mobileTerminalComparisonService = mobileTerminalComparisonService;
        private readonly IMatchingResilienceStrategy _matchingResilienceStrategy = matchingResilienceStrategy;
        private readonly ILogger<PushConfigMobileTerminals> _logger = logger;

        protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
        {
            // The database copy is the source of truth for every value pushed below, and its
            // IpAddress addresses every device call.
            var productionBaseStation = await GetBaseStationFromDatabase(context, context.Arguments.DeviceId);
            var deviceMobileTerminals = await _matchingResilienceStrategy.PipelineForResponseResult<List<MobileTerminalDto>>().ExecuteAsync(async token =>
                await _deviceCommunicationAdapter.GetMobileTerminals(productionBaseStation.IpAddress));

            // A null result, a non-None ErrorType and null Data are all handled as one failure.
            // Every later step dereferences deviceMobileTerminals.Data.
            if (deviceMobileTerminals is null || deviceMobileTerminals.ErrorType != ErrorType.None || deviceMobileTerminals.Data is null)
            {
                ThrowError(context, "api_error_matching_cannot_get_mobile_terminals_from_device", productionBaseStation.Id);
            }

            // The comparison result list is shared by the unassign and update steps, which each
            // filter it by Type and Action.
            var results = _mobileTerminalComparisonService.Compare(productionBaseStation, deviceMobileTerminals.Data);
            await UnassignNotUsedMobileTerminals(context, productionBaseStation, results);
            await UpdateMobileTerminals(context, productionBaseStation, results);
            // This runs on the raw device list, not the comparison results, so it covers device
            // terminals regardless of what the comparison decided.
            await UpdateDefaultValuesMobileTerminals(context, productionBaseStation.IpAddress, deviceMobileTerminals.Data);

            // we need update headphone volume in base station, because it is not part of audio interruption
            await PullHeadphoneVolumeFromMobileTerminals(productionBaseStation, deviceMobileTerminals.Data);

            // Completion carries an empty message and the base station id.
            return Completed(context, string.Empty, productionBaseStation.Id);
        }

        /// <summary>
        /// Terminals without an MtUid are skipped, because the update request and the device call
        /// both need a uid.
        /// </summary>
        private async Task UpdateDefaultValuesMobileTerminals(ExecuteContext<MatchingArguments> context, string ipAddress, List<MobileTerminalDto> mobileTerminals)
        {
            // when we have slot, we need set default values for them
            var mobileTerminalUids = mobileTerminals.Where(mobileTerminal => mobileTerminal.MtUid.HasValue).Select(mobileTerminal => mobileTerminal.MtUid!.Value);
            // Requests are sent one at a time and awaited in order, so a failure is reported for
            // the first failing uid.
            foreach (var mtUid in mobileTerminalUids)
            {
                var updateRequest = new MobileTerminalUpdate(mtUid);
                updateRequest.SetDefaultValues();
                var response = await _matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                    await _deviceCommunicationAdapter.UpdateMobileTerminal(ipAddress, mtUid, updateRequest));

                if (response.ErrorType != ErrorType.None)
                {
                    _logger.LogError("Error while setting default values for mobile terminal: {MobileTerminalUid}, Response: {Response}", mtUid, JsonSerializer.Serialize(response));
                    ThrowError(context, "api_error_matching_cannot_update_mobile_terminal", mtUid);
                }
            }
        }

        /// <summary>
        /// Only MobileTerminal results with Action Update or RfChannelChange are handled. An
        /// RfChannelChange result leads to two requests, the RF channel first and then the
        /// properties. An Update result leads only to the property request.
        /// </summary>
        private async Task UpdateMobileTerminals(ExecuteContext<MatchingArguments> context, BaseStationDto productionBaseStation, List<AudioInterruptionResult> results)
        {
            var updateComparisonResults = results.Where(x => x.Type == AudioInterruptionResultType.MobileTerminal && (x.Action == AudioInterruptionActionType.Update || x.Action == AudioInterruptionActionType.RfChannelChange));
            foreach (var comparisonResult in updateComparisonResults)
            {
                // SingleOrDefault matches the comparison ObjectId to a database terminal by MtUid,
                // and it throws if two database terminals share that uid.
                var mobileTerminal = productionBaseStation.MobileTerminals.SingleOrDefault(x => x.MtUid == comparisonResult.ObjectId);
                if (mobileTerminal == null)
                    ThrowError(context, "api_error_matching_cannot_find_mobile_terminal", comparisonResult.ObjectId);

                // This guards the MtUid!.Value reads in both helper methods below.
                if (!mobileTerminal.MtUid.HasValue)
                    ThrowError(context, "api_error_matching_cannot_update_mobile_terminal", comparisonResult.ObjectId);

                // update mobile terminal rf channel with value from database
                await ChangeMobileDeviceRfChannel(context, productionBaseStation, comparisonResult!, mobileTerminal!);

                // update mobile terminal properties with value from database
                await UpdateMobileDeviceProperties(context, productionBaseStation, comparisonResult!, mobileTerminal!);
            }
        }

        private async Task UpdateMobileDeviceProperties(ExecuteContext<MatchingArguments> context, BaseStationDto productionBaseStation, AudioInterruptionResult comparisonResult, MobileTerminalDto mobileTerminal)
        {
            // Every value comes from the database terminal, so the device is set to match the
            // stored configuration.
            var updateRequest = new MobileTerminalUpdate(mobileTerminal.MtUid!.Value, mobileTerminal.Name, mobileTerminal.MicLineSelection)
            {
                IemAudioLink = mobileTerminal.IemAudiolinkId,
                MicAudioLink = mobileTerminal.MicAudiolinkId,
                HeadphoneBalance = mobileTerminal.HeadphoneBalance,
                MicLowCut = mobileTerminal.MicLowCut,
                MicPreampGain = mobileTerminal.MicPreampGain,
                MicTestToneEnabled = mobileTerminal.MicTestToneEnabled,
                MicTestToneLevel = mobileTerminal.MicTestToneLevel,
                CableEmulation = mobileTerminal.CableEmulation
            };

            // The request goes to the terminal's MtUid on the base station's IP. That uid equals
            // comparisonResult.ObjectId because of the match in UpdateMobileTerminals.
            var response = await _matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                await _deviceCommunicationAdapter.UpdateMobileTerminal(productionBaseStation.IpAddress, mobileTerminal.MtUid!.Value, updateRequest));

            if (response.ErrorType != ErrorType.None)
            {
                _logger.LogError("Error while updating mobile terminal: {MobileTerminalUid}, Response: {Response}", comparisonResult, JsonSerializer.Serialize(response));
                ThrowError(context, "api_error_matching_cannot_update_mobile_terminal", comparisonResult.ObjectId);
            }
        }

        /// <summary>
        /// For Action Update nothing is sent here. Only RfChannelChange produces a request, and
        /// that request carries just the RF channel from the database.
        /// </summary>
        private async Task ChangeMobileDeviceRfChannel(ExecuteContext<MatchingArguments> context, BaseStationDto productionBaseStation, AudioInterruptionResult comparisonResult, MobileTerminalDto mobileTerminal)
        {
            if (comparisonResult.Action == AudioInterruptionActionType.RfChannelChange)
            {
                // ObjectId and mobileTerminal.MtUid are the same value here, since the caller
                // found the terminal by that match.
                var rfChannelChangeRequest = new MobileTerminalUpdate(comparisonResult.ObjectId!.Value)
                {
                    RfChannel = mobileTerminal.RfChannel
                };

                var response = await _matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                    await _deviceCommunicationAdapter.UpdateMobileTerminal(productionBaseStation.IpAddress, mobileTerminal.MtUid!.Value, rfChannelChangeRequest));

                if (response.ErrorType != ErrorType.None)
                {
                    _logger.LogError("Error while changing mobile device rf channel id: {MobileTerminalUid}, Response: {Response}", comparisonResult, JsonSerializer.Serialize(response));
                    ThrowError(context, "api_error_matching_cannot_update_mobile_terminal", comparisonResult.ObjectId);
                }
            }
        }

        /// <summary>
        /// ObjectId!.Value throws InvalidOperationException if an Unassign result has no ObjectId.
        /// ToList collects all uids before any request is sent.
        /// </summary>
        private async Task UnassignNotUsedMobileTerminals(ExecuteContext<MatchingArguments> context, BaseStationDto productionBaseStation, List<AudioInterruptionResult> results)
        {
            var unassignComparisonResults = results.Where(x => x.Type == AudioInterruptionResultType.MobileTerminal && x.Action == AudioInterruptionActionType.Unassign).Select(x => x.ObjectId!.Value).ToList();
            foreach (var notUsedMobileTerminalUid in unassignComparisonResults)
            {
                // unassign unused mobile terminals
                var unassignRequest = new MobileTerminalUpdate(notUsedMobileTerminalUid)
                {
                    IemAudioLink = -1,
                    MicAudioLink = -1
                };

                var response = await _matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                    await _deviceCommunicationAdapter.UpdateMobileTerminal(productionBaseStation.IpAddress, notUsedMobileTerminalUid, unassignRequest));

                if (response.ErrorType != ErrorType.None)
                {
                    ThrowError(context, "api_error_matching_cannot_update_mobile_terminal", notUsedMobileTerminalUid);
                }
            }
        }

        /// <summary>
        /// Only database terminals are updated. For example, if database terminal uid 5 matches
        /// device terminal uid 5 with HeadphoneVolume 12, the database value becomes 12. A database
        /// terminal with no device match keeps its value. The HasValue check stops two null uids
        /// from matching.
        /// </summary>
        private async Task PullHeadphoneVolumeFromMobileTerminals(BaseStationDto productionBaseStation, List<MobileTerminalDto> deviceMobileTerminals)
        {
            productionBaseStation.MobileTerminals.ForEach(mt =>
            {
                var deviceMt = deviceMobileTerminals.SingleOrDefault(x => x.MtUid.HasValue && x.MtUid == mt.MtUid);
                if (deviceMt != null)
                    mt.HeadphoneVolume = deviceMt.HeadphoneVolume;
            });

            // The whole base station object is saved, including the headphone volumes set in place
            // above.
            await _deviceApiHubRepository.UpdateBaseStation(productionBaseStation);
        }
    }
}
