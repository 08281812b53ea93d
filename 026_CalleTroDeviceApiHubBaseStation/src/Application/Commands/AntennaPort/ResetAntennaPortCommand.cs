/*
 * Reset request for one antenna port; the id goes to DeviceApiBaseRequest, which supplies the
 * BaseStationId that the handler reads.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Requests;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AntennaPort;

public class ResetAntennaPortCommand : DeviceApiBaseRequest, IRequestWrapper<bool>
{
    public int AntennaPortId { get; }

    public ResetAntennaPortCommand(int id, int antennaPortId) : base(id)
    {
        AntennaPortId = antennaPortId;
    }
}
