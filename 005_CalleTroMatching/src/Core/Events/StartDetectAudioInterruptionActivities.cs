/*
 * Signals the start of audio-interruption detection, carrying only the inherited matching ids.
 */
namespace CalleTro.Matching.Core.Events;

public record StartDetectAudioInterruptionActivities : MatchingDetails;
