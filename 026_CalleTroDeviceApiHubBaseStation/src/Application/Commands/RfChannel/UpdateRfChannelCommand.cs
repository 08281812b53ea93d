/*
 * Immutable command to change one RF channel on a base station. It carries the channel id apart
 * from the update request so the handler can merge them into a single service model.
 */
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.RfChannel;

public class UpdateRfChannelCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public int RfChannelId { get; }
    public RfChannelUpdateRequest RfChannelUpdate { get; }

    public UpdateRfChannelCommand(int baseStationId, int rfChannelId, RfChannelUpdateRequest rfChannelUpdate)
    {
        BaseStationId = baseStationId;
        RfChannelId = rfChannelId;
        RfChannelUpdate = rfChannelUpdate;
    }
}
