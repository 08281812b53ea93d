/*
 * Builds the push and pull process events from any matching message by copying its process,
 * production and device ids. The push variant also carries the interruption list exactly as given,
 * which may be null.
 */
using CalleTro.Matching.Contracts.Responses;
using CalleTro.Matching.Core.Events;

namespace CalleTro.Matching.Models.Extensions;

public static class MatchingDetailsExtensions
{
    public static ProcessPushConfigurationEvent ToProcessPushConfigurationEvent(this MatchingDetails details,
        List<AudioInterruptionResult>? detectedAudioInterruptions) =>
        new()
        {
            ProcessId = details.ProcessId,
            ProductionId = details.ProductionId,
            DeviceId = details.DeviceId,
            DetectedAudioInterruptions = detectedAudioInterruptions
        };

    public static ProcessPullConfigurationEvent ToProcessPullConfigurationEvent(this MatchingDetails details) =>
        new()
        {
            ProcessId = details.ProcessId,
            ProductionId = details.ProductionId,
            DeviceId = details.DeviceId
        };
}
