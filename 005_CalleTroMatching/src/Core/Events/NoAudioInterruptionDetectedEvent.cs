/*
 * A memberless record whose type alone reports that no audio interruption was found.
 */
namespace CalleTro.Matching.Core.Events;

public record NoAudioInterruptionDetectedEvent : MatchingDetails;
