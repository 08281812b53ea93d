/*
 * Base request whose station id is set at construction and cannot be changed afterwards.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class DeviceApiBaseRequest
{
    public int BaseStationId { get; }
    public DeviceApiBaseRequest(int baseStationId)
    {
        BaseStationId = baseStationId;
    }
}
