/*
 * Reports a base station added to a production, with its device model and mobile terminal ids.
 */
namespace CalleTro.Contracts.BaseStation;

public class NewDeviceAddedEvent
{
    public int ProductionId { get; }
    
    public int BaseStationId { get; }

    public string DeviceModel { get; }

    public int[] MobileTerminalIds { get; } =  [];

    public NewDeviceAddedEvent(
        int productionId,
        int baseStationId,
        string deviceModel,
        int[] mobileTerminalIds
        )
    {
        ProductionId = productionId;
        BaseStationId = baseStationId;
        DeviceModel = deviceModel;
        // A null array keeps the empty default, so the ids are never null; otherwise the caller's
        // array is kept.
        if(mobileTerminalIds is not null) MobileTerminalIds = mobileTerminalIds;
    }
}
