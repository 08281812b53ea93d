/*
 * A memberless record whose type alone marks a request to pull configuration.
 */
namespace CalleTro.Matching.Core.Events;

public record PullConfigurationEvent : MatchingDetails;
