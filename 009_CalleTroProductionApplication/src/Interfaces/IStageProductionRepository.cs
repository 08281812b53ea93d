/*
 * Write side of stage production storage: add, update and remove, built on the members inherited
 * from IStageProductionView.
 */
using CalleTro.Production.Shared.Contracts;
using CalleTro.Production.Shared.Entities;

namespace CalleTro.Production.Application.Interfaces
{
    public interface IStageProductionRepository : IStageProductionView
    {
        Task<StageProduction> AddStageProduction(StageProduction stageProduction);
        Task<bool> UpdateStageProduction(StageProduction stageProduction);
        Task<bool> RemoveStageProduction(int stageProductionId);
    }
}
