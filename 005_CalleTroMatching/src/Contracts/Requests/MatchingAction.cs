/*
 * Identifies a device, process and production with the matching action to run; every property is
 * required.
 */
namespace CalleTro.Matching.Contracts.Requests;

public class MatchingAction
{
    public required int DeviceId { get; set; }
    public required Guid ProcessUid { get; set; }
    public required int ProductionId { get; set; }
    
    public required MatchingActionType ActionType { get; set; }
}
