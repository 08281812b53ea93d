/*
 * Immutable command pairing a base station id with a grouping request; the grouping handler
 * forwards both values to the service unchanged.
 */
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;

public class GroupMobileTerminalsCommand:IRequestWrapper<bool>
{
    public GroupMobileTerminalsCommand(int baseStationId, GroupMobileTerminalsRequest request)
    {
        BaseStationId = baseStationId;
        Request = request;
    }

    public int BaseStationId { get; }
    public GroupMobileTerminalsRequest Request { get; }
}
