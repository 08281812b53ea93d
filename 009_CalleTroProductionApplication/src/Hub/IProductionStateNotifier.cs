/*
 * Notifier with the same three calls as IProductionHub, for reporting production creation, state
 * changes and deletion.
 */
using CalleTro.Production.Application.Dtos;

namespace CalleTro.Production.Application.Hub
{
    public interface IProductionStateNotifier
    {
        Task ProductionStateChanged(StageProductionDto production);
        Task ProductionDeleted(ProductionDeletedMessage message);
        Task ProductionCreated(StageProductionDto production);
    }
}
