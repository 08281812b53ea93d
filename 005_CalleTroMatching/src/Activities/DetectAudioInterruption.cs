/*
 * Checks a production base station against the device's live state and collects every reported
 * difference. It loads the station record from the database, then reads from the device in a fixed
 * order: RF channels, audio links, mobile terminals, audio inputs and audio outputs. Each read is
 * checked and, if it is good, compared with the stored station by its own comparison service. All
 * comparison results go into one list, which becomes the completion payload.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Activities.ActivityArguments;
using CalleTro.Matching.Activities.ActivityLogs;
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.Matching.Activities;

/// <summary>
/// The communication adapter, the repository and the logger go to MatchingActivityBase.
/// GetBaseStationFromDatabase, ThrowError, Completed and _deviceCommunicationAdapter come from that
/// base, while this class keeps only the four comparison services.
/// </summary>
public class DetectAudioInterruption(IDeviceCommunicationAdapter deviceCommunicationAdapter,
                                    IDeviceApiHubRepository deviceApiHubRepository,
                                    IAudioLinkComparisonService audioLinkComparisonService,
                                    IAudioIOComparisonService audioIOComparisonService,
                                    IMobileTerminalComparisonService mobileTerminalComparisonService,
                                    IRfChannelComparisonService rfChannelComparisonService,
                          ILogger<DetectAudioInterruption> logger) : MatchingActivityBase<MatchingArguments, MatchingLog>(deviceCommunicationAdapter, deviceApiHubRepository, logger)
{
    private readonly IAudioLinkComparisonService _audioLinkComparisonService = audioLinkComparisonService;
    private readonly IAudioIOComparisonService _audioIOComparisonService = audioIOComparisonService;
    private readonly IMobileTerminalComparisonService _mobileTerminalComparisonService = mobileTerminalComparisonService;
    private readonly IRfChannelComparisonService _rfChannelComparisonService = rfChannelComparisonService;

    /// <summary>
    /// Every device call uses the IP address of the base station that was loaded from the database
    /// using the DeviceId in the activity arguments.
    /// </summary>
    protected async override Task<ExecutionResult> ExecuteActivity(ExecuteContext<MatchingArguments> context)
    {
        var productionBaseStation = await GetBaseStationFromDatabase(context, context.Arguments.DeviceId);
        var results = new List<AudioInterruptionResult>();

        var rfChannels = await _deviceCommunicationAdapter.GetRfChannels(productionBaseStation!.IpAddress);

        // This is a fixed 25 second pause between reading the RF channels and checking them, so
        // every execution lasts at least that long.
        await Task.Delay(25000);
        
        // A read counts as failed if the response is null, its ErrorType is anything but NoError,
        // or its Data is null. ThrowError then gets an error key for that read and the station Id.
        if (rfChannels is null || rfChannels.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.NoError || rfChannels.Data is null)
        {
            ThrowError(context, "api_error_matching_cannot_get_rf_channels_from_device", productionBaseStation!.Id);
        }
        var rfChannelsComparisonResult = _rfChannelComparisonService.Compare(productionBaseStation, rfChannels!.Data);
        // Results are appended in the order the reads happen, so RF channel differences always
        // come before the audio link ones, and so on down to the outputs.
        results.AddRange(rfChannelsComparisonResult);

        var audioLinks = await _deviceCommunicationAdapter.GetAudioLinks(productionBaseStation!.IpAddress);
        if (audioLinks is null || audioLinks.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.NoError || audioLinks.Data is null)
        {
            ThrowError(context, "api_error_matching_cannot_get_audio_links_from_device", productionBaseStation!.Id);
        }
        var audioLinksComparisonResult = _audioLinkComparisonService.Compare(productionBaseStation, audioLinks!.Data);
        results.AddRange(audioLinksComparisonResult);

        var mobileTerminals = await _deviceCommunicationAdapter.GetMobileTerminals(productionBaseStation!.IpAddress);
        if (mobileTerminals is null || mobileTerminals.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.NoError || mobileTerminals.Data is null)
        {
            ThrowError(context, "api_error_matching_cannot_get_mobile_terminals_from_device", productionBaseStation!.Id);
        }
        var mobileTerminalComparisonResult = _mobileTerminalComparisonService.Compare(productionBaseStation, mobileTerminals!.Data);
        results.AddRange(mobileTerminalComparisonResult);

        var audioInputs = await _deviceCommunicationAdapter.GetAudioInputs(productionBaseStation!.IpAddress);
        if (audioInputs is null || audioInputs.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.NoError || audioInputs.Data is null)
        {
            ThrowError(context, "api_error_matching_cannot_get_audio_inputs_from_device", productionBaseStation!.Id);
        }
        // Inputs and outputs share one service, which has separate compare methods for each
        // direction.
        var audioInputComparisonResult = _audioIOComparisonService.CompareInputs(productionBaseStation, audioInputs!.Data);
        results.AddRange(audioInputComparisonResult);

        var audioOutputs = await _deviceCommunicationAdapter.GetAudioOutputs(productionBaseStation!.IpAddress);
        if (audioOutputs is null || audioOutputs.ErrorType != BuildingBlocks.Contracts.Enums.ErrorType.NoError || audioOutputs.Data is null)
        {
            ThrowError(context, "api_error_matching_cannot_get_audio_outputs_from_device", productionBaseStation!.Id);
        }
        var audioOutputComparisonResult = _audioIOComparisonService.CompareOutputs(productionBaseStation, audioOutputs!.Data);
        results.AddRange(audioOutputComparisonResult);

        // The payload is null when nothing was found. For example, no differences in any read
        // gives null, while three differences give an object whose Results list holds those three
        // entries.
        return Completed(
            context,
            string.Empty,
            context.Arguments.DeviceId,
            results.Count > 0 ? new { Results = results } : null);
    }
}
