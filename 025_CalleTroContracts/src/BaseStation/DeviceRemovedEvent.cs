/*
 * Reports a removed base station by id and IP. Only the IP stays settable afterwards.
 */
namespace CalleTro.Contracts.BaseStation;

public class DeviceRemovedEvent
{
    public int BaseStationId { get; }
    
    public string BaseStationIp { get; set; }

    public DeviceRemovedEvent(int baseStationId, string baseStationIp)
    {
        BaseStationId = baseStationId;
        BaseStationIp = baseStationIp;
    }
}
