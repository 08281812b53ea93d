/*
 * Holds a production id and the ids of the devices to match against that production.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.Matching.Contracts.Responses;

namespace CalleTro.Matching.Commands;

public class MatchDevicesToProductionCommand(int productionId, List<int> deviceIds) : IRequestWrapper<List<StartDeviceMatchingResponse>>
{
    public int ProductionId { get; } = productionId;
    public List<int> DeviceIds { get; } = deviceIds;
}
