/*
 * Asks for a device's configuration to be pulled, carrying only the inherited matching ids.
 */
namespace CalleTro.Matching.Core.Events;

public record ProcessPullConfigurationEvent : MatchingDetails;
