/*
 * A push request: the matching details plus any audio interruptions detected.
 */
using System.Collections.Generic;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Core.Events;

public record PushConfigurationEvent : MatchingDetails
{
    /// <summary>
    /// Stays null, not an empty list, unless detection results are attached.
    /// </summary>
    public List<AudioInterruptionResult>? DetectedAudioInterruptions { get; set; } = null;
}
