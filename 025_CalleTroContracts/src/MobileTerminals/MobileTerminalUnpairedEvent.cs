/*
 * Reports a terminal unpaired from a base station. The constructor takes the production id first,
 * before the base station and terminal ids.
 */
namespace CalleTro.Contracts.MobileTerminals;

public class MobileTerminalUnpairedEvent
{
    public int BaseStationId { get; }
    
    public int MobileTerminalId { get; }
    public int ProductionId { get; }
    public MobileTerminalUnpairedEvent(int productionId , int baseStationId, int mobileTerminalId)
    {
        BaseStationId = baseStationId;
        MobileTerminalId = mobileTerminalId;
        ProductionId = productionId;
    }
}
