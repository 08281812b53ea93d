/*
 * Pushes base-station-level settings to a device: an optional usage mark, the device site name,
 * and the output clock sources. The usage mark is set only when audio interruptions were detected
 * and the production's solo control flag is not true. The site name and word clock source are
 * always sent. The MADI1 and MADI2 clock sources are sent only when they are not None. Each step
 * runs in sequence, and a failure is passed to ThrowError with the base station's Id.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Interfaces;
using CalleTro.Production.Shared.Contracts;
using MassTransit;
using MassTransit.Courier.Contracts;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Activities.PushConfig;

public class PushConfigBaseStation : MatchingActivityBase<MatchingArguments, MatchingLog>
{
    private readonly IMatchingResilienceStrategy _matchingResilienceStrategy;
    private readonly IUsageMarkCommunicationService _usageMarkCommunicationService;
    private readonly IStageProductionView _stageProductionView;

    public PushConfigBaseStation(IDeviceCommunicationAdapter deviceCommunicationAdapter, IDeviceApiHubRepository deviceApiHubRepository, IMatchingResilienceStrategy matchingResilienceStrategy, IUsageMarkCommunicationService usageMarkCommunicationService, IStageProductionView stageProductionView, ILogger<PushConfigBaseStation> logger) : base(deviceCommunicationAdapter, deviceApiHubRepository, logger)
    {
        this._matchingResilienceStrategy = matchingResilienceStrategy;
        this._usageMarkCommunicationService = usageMarkCommunicationService;
        this._stageProductionView = stageProductionView;
    }

    protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
    {
        var productionBaseStation = await this.GetBaseStationFromDatabase(context, context.Arguments.DeviceId);

        // A missing interruptions variable falls back to an empty list, so the usage mark step is
        // skipped.
        var audioInterruptions = context.GetVariable<List<AudioInterruptionResult>>("DetectedAudioInterruptions", null) ?? [];

        // The flag is nullable; GetValueOrDefault turns a null flag into false, so the usage mark
        // is then still set.
        var soloControlFlag = await this._stageProductionView.GetStageProductionSoloControlFlag(context.Arguments.ProductionId);

        // For example, two interruptions with a null or false flag set the mark; with the flag
        // true, or with no interruptions, nothing is sent.
        if (audioInterruptions.Count > 0 && !soloControlFlag.GetValueOrDefault())
        {
            // This call returns a plain bool and is not wrapped in the resilience pipeline, unlike
            // the other device calls here.
            if (!await this._usageMarkCommunicationService.SetUsageMarkSingleDevice(productionBaseStation.IpAddress))
            {
                ThrowError(context, "api_error_matching_device_communication_error", productionBaseStation.Id);
            }
        }

        // The site update carries the production DeviceName.
        var updateDeviceNameResult = await this._matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                                                await this._deviceCommunicationAdapter.UpdateDeviceSite(productionBaseStation.IpAddress, new DeviceSiteUpdate(productionBaseStation.DeviceName)));

        if (updateDeviceNameResult.ErrorType != ErrorType.None)
        {

            ThrowError(context, "api_error_matching_cannot_update_device_name", productionBaseStation.Id);
        }

        // A MADI clock source of None is left untouched on the device rather than sent.
        if (productionBaseStation.Madi1.OutputStatus.ClockSource != AudioInterfaceSource.None)
        {
            var madi1ClockSourceResult = await this._matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                    await this._deviceCommunicationAdapter.UpdateMadi1OutputClockSource(productionBaseStation.IpAddress, productionBaseStation.Madi1.OutputStatus.ClockSource.ToString()));

            if (madi1ClockSourceResult.ErrorType != ErrorType.None)
            {
                ThrowError(context, "api_error_matching_cannot_update_madi1_clock_source", productionBaseStation.Id);
            }
        }

        if (productionBaseStation.Madi2.OutputStatus.ClockSource != AudioInterfaceSource.None)
        {
            var madi2ClockSourceResult = await this._matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                    await this._deviceCommunicationAdapter.UpdateMadi2OutputClockSource(productionBaseStation.IpAddress, productionBaseStation.Madi2.OutputStatus.ClockSource.ToString()));


            if (madi2ClockSourceResult.ErrorType != ErrorType.None)
            {
                ThrowError(context, "api_error_matching_cannot_update_madi2_clock_source", productionBaseStation.Id);
            }
        }

        // Unlike the MADI sources, the word clock source is sent even when it is None.
        var wordClockSourceResult = await this._matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                await this._deviceCommunicationAdapter.UpdateWordClockOutputClockSource(productionBaseStation.IpAddress, productionBaseStation.WordClock.OutputStatus.ClockSource.ToString()));

        if (wordClockSourceResult.ErrorType != ErrorType.None)
        {
            ThrowError(context, "api_error_matching_cannot_update_word_clock_clock_source", productionBaseStation.Id);
        }

        return Completed(context, string.Empty, productionBaseStation.Id);
    }
}
