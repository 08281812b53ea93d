/*
 * Immutable request to start a frequency scan on one antenna port of a base station; its handler
 * checks the port id before calling the service.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class ScanFrequenciesCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public int AntennaPortId { get; }

    public ScanFrequenciesCommand(int id, int antennaPortId)
    {
        BaseStationId = id;
        AntennaPortId = antennaPortId;
    }
}
