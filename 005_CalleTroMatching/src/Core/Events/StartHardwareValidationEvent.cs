/*
 * Signals the start of hardware validation, carrying only the inherited matching ids.
 */
namespace CalleTro.Matching.Core.Events;

public record StartHardwareValidationEvent : MatchingDetails;
