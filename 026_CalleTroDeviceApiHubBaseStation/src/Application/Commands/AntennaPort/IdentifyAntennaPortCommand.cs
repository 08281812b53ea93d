/*
 * Immutable request naming a base station and one of its antenna ports to identify; the
 * constructor's id parameter becomes BaseStationId.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class IdentifyAntennaPortCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public int AntennaPortId { get; }

    public IdentifyAntennaPortCommand(int id, int antennaPortId)
    {
        BaseStationId = id;
        AntennaPortId = antennaPortId;
    }
}
