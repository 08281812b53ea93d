/*
 * Rebuilds a base station's audio links on the device, but only when the execution context holds
 * detected audio interruptions. It fetches the device's current links and deletes each one. It
 * then creates every audio link listed in the production base station. Each call is awaited in
 * turn through the resilience pipeline, so every delete finishes before the first create starts.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Interfaces;
using MassTransit;
using MassTransit.Courier.Contracts;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Activities.PushConfig;

public class PushConfigAudioLinks : MatchingActivityBase<MatchingArguments, MatchingLog>
{
    private readonly IMatchingResilienceStrategy _matchingResilienceStrategy;
    /// <summary>
    /// A typed logger kept here as well as in the base class, used for the skip message.
    /// </summary>
    private readonly ILogger<PushConfigAudioLinks> _logger;

    public PushConfigAudioLinks(IDeviceCommunicationAdapter deviceCommunicationAdapter, IDeviceApiHubRepository deviceApiHubRepository, IMatchingResilienceStrategy matchingResilienceStrategy, ILogger<PushConfigAudioLinks> logger) : base(deviceCommunicationAdapter, deviceApiHubRepository, logger)
    {
        this._matchingResilienceStrategy = matchingResilienceStrategy;
        this._logger = logger;
    }

    protected override async Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
    {
        // If no "DetectedAudioInterruptions" variable exists, null is returned, and that is
        // handled like an empty list.
        var detectedInterruptions = context.GetVariable<List<AudioInterruptionResult>>("DetectedAudioInterruptions", null);

        if (detectedInterruptions == null || detectedInterruptions.Count == 0)
        {
            _logger.LogDebug("Skipping Audio Links push due to no audio interruptions for DeviceId: {DeviceId}", context.Arguments.DeviceId);
            // The skip path never loads the base station, so it reports the DeviceId from the
            // arguments rather than a base station Id.
            return Completed(context, "Skipped due to no audio interruptions", context.Arguments.DeviceId);
        }

        var productionBaseStation = await this.GetBaseStationFromDatabase(context, context.Arguments.DeviceId);

        var deviceAudioLinksResponseResult = await this._matchingResilienceStrategy.PipelineForResponseResult<List<AudioLinkDto>>().ExecuteAsync(async token =>
                                                    await this._deviceCommunicationAdapter.GetAudioLinks(productionBaseStation.IpAddress));

        // The property pattern fails when the error type is not None or when Data is null.
        if (deviceAudioLinksResponseResult is not { ErrorType: ErrorType.None, Data: not null })
        {
            ThrowError(context, "api_error_matching_cannot_get_audio_links_from_device", productionBaseStation.Id);
        }

        var deviceAudioLinks = deviceAudioLinksResponseResult.Data;

        // Every link currently on the device is deleted, not just the ones that differ from
        // production.
        foreach (var deviceAudioLink in deviceAudioLinks)
        {
            await this.RemoveAudioLink(context, deviceAudioLink, productionBaseStation);
        }

        // Each production link is recreated from its RfChannel, Mode and Index.
        foreach (var audioLink in productionBaseStation.AudioLinks)
        {
            await this.CreateAudioLink(context, audioLink, productionBaseStation);
        }

        return Completed(context, string.Empty, productionBaseStation.Id);
    }

    private async Task CreateAudioLink(ExecuteContext<MatchingArguments> context, AudioLinkDto audioLink, BaseStationDto bs)
    {

        // Wraps the stored channel and mode values into the device's identifier and mode types
        // before building the create payload.
        var rfChannelId = new RfChannelIdentifier(audioLink.RfChannel);
        var mode = new SSCv2AudioLinkMode(audioLink.Mode);

        var createAudioDto = new AudioLinkCreate(rfChannelId, mode, audioLink.Index);

        var createAudioLinkResult = await this._matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                                                await this._deviceCommunicationAdapter.CreateAudioLink(bs.IpAddress, createAudioDto));

        if (createAudioLinkResult.ErrorType != ErrorType.None)
        {
            ThrowError(context, "api_error_matching_cannot_create_audio_link", audioLink.Index);
        }
    }

    private async Task RemoveAudioLink(ExecuteContext<MatchingArguments> context, AudioLinkDto deviceAudioLink, BaseStationDto bs)
    {
        var removeAudioLinkResult = await this._matchingResilienceStrategy.PipelineForResponseResult<bool>().ExecuteAsync(async token =>
                await this._deviceCommunicationAdapter.DeleteAudioLink(bs.IpAddress, deviceAudioLink.Index));

        if (removeAudioLinkResult.ErrorType != ErrorType.None)
        {
            ThrowError(context, "api_error_matching_cannot_remove_audio_link", deviceAudioLink.Index);
        }
    }
}
