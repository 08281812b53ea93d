/*
 * Command to remove one RF channel: the base station id goes to the shared base request, and the
 * channel number stays here.
 */
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.RfChannel;

public class RemoveRfChannelCommand : DeviceApiBaseRequest, IRequestWrapper<bool>
{
    public int ChannelId { get; }

    public RemoveRfChannelCommand(int baseStationId, int channelId) : base(baseStationId)
    {
        ChannelId = channelId;
    }
}
