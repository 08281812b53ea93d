/*
 * Immutable command holding a base station id and a frequency scan control request; the handler
 * forwards both unchanged to the antenna port service.
 */
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.RfScan;

public class RfScanUpdateCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public FrequencyScanControlRequest UpdateRequest { get; }

    public RfScanUpdateCommand(int id, FrequencyScanControlRequest updateRequest)
    {
        BaseStationId = id;
        UpdateRequest = updateRequest;
    }
}
