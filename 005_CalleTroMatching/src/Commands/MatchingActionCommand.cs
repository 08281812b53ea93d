/*
 * Holds the device, the process, the production and the matching action to run on them. ActionType
 * can also be set in an object initializer.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.Matching.Contracts.Requests;

namespace CalleTro.Matching.Commands;

public class MatchingActionCommand(int deviceId, Guid processUid, int productionId, MatchingActionType matchingActionType) : IRequestWrapper<bool>
{
    public int DeviceId { get; } = deviceId;
    public Guid ProcessUid { get; } = processUid;
    public int ProductionId { get; } = productionId;
    public MatchingActionType ActionType { get; init; } = matchingActionType;
}
