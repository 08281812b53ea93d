/*
 * Carries the matching ids of one process plus the device's IP address, which may be null.
 */
namespace CalleTro.Matching.Core.Events;

public record MatchingConfigurationCompleted : MatchingDetails
{
    public string? IpAddress { get; init; }
}
