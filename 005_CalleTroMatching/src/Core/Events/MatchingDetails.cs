/*
 * Holds the process, production and device ids that the matching events share and that
 * MatchingDetailsExtensions copies.
 */
namespace CalleTro.Matching.Core.Events;

public record MatchingDetails
{
    public Guid ProcessId { get; init; }
    public int ProductionId { get; init; }
    public int DeviceId { get; init; }
}
