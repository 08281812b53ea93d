/*
 * Asks for configuration to be pushed, with the detected audio interruptions, or null when none
 * were detected.
 */
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Core.Events;

public record ProcessPushConfigurationEvent : MatchingDetails
{
    public List<AudioInterruptionResult>? DetectedAudioInterruptions { get; init; }
}
