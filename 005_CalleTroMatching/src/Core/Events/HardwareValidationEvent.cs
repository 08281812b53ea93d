/*
 * Declares a message type that adds nothing to the inherited matching details.
 */
namespace CalleTro.Matching.Core.Events;

public record HardwareValidationEvent : MatchingDetails;
