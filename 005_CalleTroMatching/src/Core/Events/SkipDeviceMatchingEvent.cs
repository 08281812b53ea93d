/*
 * A memberless record whose type alone marks a device to skip in matching.
 */
namespace CalleTro.Matching.Core.Events;

public record SkipDeviceMatchingEvent : MatchingDetails;
