/*
 * Immutable request to stop a running RF scan on one antenna port of a base station.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class StopRfScanCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public int AntennaPortId { get; }

    public StopRfScanCommand(int id, int antennaPortId)
    {
        BaseStationId = id;
        AntennaPortId = antennaPortId;
    }
}
