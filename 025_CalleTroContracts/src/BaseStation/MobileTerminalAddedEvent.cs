/*
 * Reports one new mobile terminal, NewMtId, added under a base station of a production. All values
 * are fixed at construction.
 */
namespace CalleTro.Contracts.BaseStation;

public class MobileTerminalAddedEvent
{
    public int ProductionId { get; }
    
    public int BaseStationId { get; }
    
    public int NewMtId { get; }

    public MobileTerminalAddedEvent(
        int productionId,
        int baseStationId,
        int newMtId
    )
    {
        ProductionId = productionId;
        BaseStationId = baseStationId;
        NewMtId = newMtId;
    }
}
