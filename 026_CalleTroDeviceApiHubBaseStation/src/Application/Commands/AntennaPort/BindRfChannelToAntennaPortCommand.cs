/*
 * Immutable request carrying three integer ids that ask for an RF channel to be bound to an
 * antenna port on a base station, answered with a bool result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class BindRfChannelToAntennaPortCommand : IRequestWrapper<bool>
{
    public BindRfChannelToAntennaPortCommand(int baseStationId, int antennaPortId, int rfChannelId)
    {
        RfChannelId = rfChannelId;
        BaseStationId = baseStationId;
        AntennaPortId = antennaPortId;
    }

    public int BaseStationId { get; }

    public int AntennaPortId { get; }

    public int RfChannelId { get; }
}
