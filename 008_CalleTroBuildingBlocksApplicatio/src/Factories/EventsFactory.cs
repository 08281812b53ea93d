/*
 * Builds ProductionRemoveMobileTerminalsEvent instances behind an interface, so callers depend on
 * IEventsFactory instead of the event constructor.
 */
using CalleTro.Contracts.Production;

namespace CalleTro.BuildingBlocks.Application.Factories;

public interface IEventsFactory
{
    ProductionRemoveMobileTerminalsEvent CreateProductionRemoveMobileTerminalsEvent(int productionId, int baseStationId, List<int> mobileTerminalIndexes);
}

public class EventsFactory : IEventsFactory
{
    public ProductionRemoveMobileTerminalsEvent CreateProductionRemoveMobileTerminalsEvent(int productionId, int baseStationId, List<int> mobileTerminalIndexes)
    {
        // The index list reference is passed straight to the constructor.
        return new ProductionRemoveMobileTerminalsEvent(productionId, baseStationId, mobileTerminalIndexes);
    }
}
