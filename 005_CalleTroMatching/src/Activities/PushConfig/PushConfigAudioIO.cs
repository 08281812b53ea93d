/*
 * Pushes a base station's stored production audio inputs and outputs to the matching device. The
 * base station is loaded from the database, then all inputs are processed and only then all
 * outputs. For each side the device's current list is fetched, the comparison service matches it
 * against the production data, and one update call goes out per compared entry. Every device call
 * runs through a pipeline from the matching resilience strategy, and a non-None error type is
 * handed to ThrowError with an error key and the id involved.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Activities.PushConfig;

public class PushConfigAudioIO : MatchingActivityBase<MatchingArguments, MatchingLog>
{
    /// <summary>
    /// Produces the per-object results (ObjectId plus Action) that decide which inputs and outputs
    /// are sent to the device.
    /// </summary>
    private readonly IAudioIOComparisonService _audioIOComparisonService;
    private readonly IMatchingResilienceStrategy _matchingResilienceStrategy;

    public PushConfigAudioIO(IDeviceCommunicationAdapter deviceCommunicationAdapter, IDeviceApiHubRepository deviceApiHubRepository, IAudioIOComparisonService audioIOComparisonService, IMatchingResilienceStrategy matchingResilienceStrategy, ILogger<PushConfigAudioIO> logger) : base(deviceCommunicationAdapter, deviceApiHubRepository, logger)
    {
        this._audioIOComparisonService = audioIOComparisonService;
        this._matchingResilienceStrategy = matchingResilienceStrategy;
    }

    protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
    {
        BaseStationDto productionBaseStation = await this.GetBaseStationFromDatabase(context, context.Arguments.DeviceId);

        await this.ProcessAudioInputs(productionBaseStation, context);

        await this.ProcessAudioOutputs(productionBaseStation, context);

        // Completion carries the base station's Id and an empty message.
        return Completed(context, string.Empty, productionBaseStation.Id);
    }

    private async Task ProcessAudioInputs(BaseStationDto productionBaseStation, ExecuteContext<MatchingArguments> context)
    {
        var deviceInputListResponse = await this._matchingResilienceStrategy.PipelineForResponseResult<List<AudioInputDto>>().ExecuteAsync(async token =>
            await this._deviceCommunicationAdapter.GetAudioInputs(productionBaseStation.IpAddress));

        // A response with ErrorType None but null Data is still treated as a failure.
        if (deviceInputListResponse.ErrorType != ErrorType.None || deviceInputListResponse.Data == null)
        {
            ThrowError(context, "api_error_matching_cannot_get_audio_inputs_from_device", productionBaseStation.Id);
        }

        var deviceInputList = deviceInputListResponse.Data;

        var inputComparisonResult = this._audioIOComparisonService.CompareInputs(productionBaseStation, deviceInputList);

        // Results are ordered by the numeric value of Action, highest first, so the order of
        // device calls depends on the enum's values, not on the comparison service's output order.
        var sortedInputActions = inputComparisonResult.OrderByDescending(x => x.Action);

        foreach (var inputResult in sortedInputActions)
        {
            var audioInputUpdate = GetAudioInputUpdate(productionBaseStation, inputResult);

            // Inputs on the odd side of a stereo audio link are skipped here; see
            // ShouldSendInputUpdate.
            if (!ShouldSendInputUpdate(productionBaseStation, audioInputUpdate))
            {
                continue;
            }

            var updateInputResult = await this._matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                await this._deviceCommunicationAdapter.UpdateAudioInput(productionBaseStation.IpAddress, audioInputUpdate.InputId, audioInputUpdate));

            if (updateInputResult.ErrorType != ErrorType.None)
            {
                ThrowError(context, "api_error_matching_cannot_update_audio_input", inputResult.ObjectId);
            }
        }
    }

    /// <summary>
    /// Builds the device payload for one compared input from the production input whose Index
    /// equals the result's ObjectId; Single throws if there is no such input or more than one.
    /// </summary>
    private static AudioInputUpdate GetAudioInputUpdate(BaseStationDto productionBaseStation, AudioInterruptionResult inputResult)
    {
        var productionAudioInput =
            productionBaseStation.AudioInputs.Single(x => x.Index == inputResult.ObjectId);
        // A null Source is parsed as the name "None"; parsing ignores case, and a name with no
        // matching AudioChannelSource member makes Enum.Parse throw.
        var channelSource = Enum.Parse<AudioChannelSource>(productionAudioInput.Source ?? "None", true);

        // A Remove action is sent with audio link id -1; any other action keeps the production
        // input's IemAudioLink.
        var iemAudioLinkId = inputResult.Action == AudioInterruptionActionType.Remove ? -1 : productionAudioInput.IemAudioLink;

        return new AudioInputUpdate(iemAudioLinkId , channelSource, productionAudioInput.Name, productionAudioInput.Index);
    }

    /// <summary>
    /// Always sends when the link id is -1. Otherwise it looks up the linked production audio link
    /// and sends only if that link is mono or the input id is even. For example, input 4 on a
    /// stereo link is sent, but input 3 on the same link is skipped.
    /// </summary>
    private static bool ShouldSendInputUpdate(BaseStationDto productionBaseStation, AudioInputUpdate audioInputUpdate)
    {
        if (audioInputUpdate.IemAudiolinkId == -1)
        {
            return true;
        }

        // Single throws if the production data has no audio link with this index, or has more than
        // one.
        var productionAudioLink = productionBaseStation.AudioLinks.Single(x => x.Index == audioInputUpdate.IemAudiolinkId);

        if(SSCv2AudioLinkMode.IsMono(productionAudioLink.Mode) || audioInputUpdate.InputId % 2 == 0)
        {
            return true;
        }

        return false;
    }

    private async Task ProcessAudioOutputs(BaseStationDto productionBaseStation, ExecuteContext<MatchingArguments> context)
    {
        var outputListResponse = await this._matchingResilienceStrategy.PipelineForResponseResult<List<AudioOutputDto>>().ExecuteAsync(async token =>
            await this._deviceCommunicationAdapter.GetAudioOutputs(productionBaseStation.IpAddress));

        if (outputListResponse.ErrorType != ErrorType.None || outputListResponse.Data == null)
        {
            ThrowError(context, "api_error_matching_cannot_get_audio_outputs_from_device", productionBaseStation.Id);
        }

        var deviceOutputList = outputListResponse.Data;

        var outputComparisonResult = this._audioIOComparisonService.CompareOutputs(productionBaseStation, deviceOutputList);

        // Each comparison result yields an update whatever its Action; only its ObjectId is used,
        // to find the production output.
        foreach (var audioIndex in outputComparisonResult.Select(x => x.ObjectId))
        {
            var productionAudioOutput =
                productionBaseStation.AudioOutputs.Single(x => x.Index == audioIndex);

            // The `?.` access means a missing command mode is sent as null, not as an error.
            var audioOutputUpdate = new AudioOutputUpdate(productionAudioOutput.MicAudioLink, productionAudioOutput.CommandModeAudioNetwork?.ValueString,
                                    productionAudioOutput.CommandModeMadi1?.ValueString, productionAudioOutput.CommandModeMadi2?.ValueString,
                                    productionAudioOutput.Index);

            var updateOutputResult = await this._matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                        await this._deviceCommunicationAdapter.UpdateAudioOutput(productionBaseStation.IpAddress, productionAudioOutput.Index, audioOutputUpdate));

            if (updateOutputResult.ErrorType != ErrorType.None)
            {
                ThrowError(context, "api_error_matching_cannot_update_audio_output", audioIndex);
            }
        }
    }
}
