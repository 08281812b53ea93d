/*
 * Names, by index, the mobile terminals removed from one base station of a production. The
 * caller's list instance is kept, not copied.
 */
namespace CalleTro.Contracts.Production;

public class ProductionRemoveMobileTerminalsEvent
{
    public int ProductionId { get; }
    public int BaseStationId   { get; }
    public List<int>  MobileTerminalIndexes  { get; }

    public ProductionRemoveMobileTerminalsEvent(int productionId, int baseStationId, List<int> mobileTerminalIndexes)
    {
      ProductionId  = productionId;
      BaseStationId  = baseStationId;
      MobileTerminalIndexes  = mobileTerminalIndexes;
    }
}
