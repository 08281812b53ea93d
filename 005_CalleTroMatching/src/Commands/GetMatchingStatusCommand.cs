/*
 * Holds the process GUIDs whose matching states a caller wants to look up.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Commands;

public class GetMatchingStatusCommand(List<Guid> processesUids) : IRequestWrapper<List<MatchingStateResponse>>
{
    public List<Guid> ProcessesUids { get; } = processesUids;
}
