/*
 * Carries one device's matching-activity inputs: process, production and device identifiers.
 */
namespace CalleTro.Matching.Activities.ActivityArguments;

public class MatchingArguments
{
    public Guid ProcessId { get; set; }
    public int ProductionId { get; set; }
    public int DeviceId { get; set; }
}
