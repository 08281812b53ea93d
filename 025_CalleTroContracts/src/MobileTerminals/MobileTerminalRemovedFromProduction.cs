/*
 * Reports a mobile terminal removed from a production, by base station and terminal id, both fixed
 * at construction.
 */
namespace CalleTro.Contracts.MobileTerminals;

public class MobileTerminalRemovedFromProduction
{
    public int BaseStationId { get; }
    
    public int MobileTerminalId { get; }

    public MobileTerminalRemovedFromProduction(int baseStationId, int mobileTerminalId)
    {
        BaseStationId = baseStationId;
        MobileTerminalId = mobileTerminalId;
    }
}
