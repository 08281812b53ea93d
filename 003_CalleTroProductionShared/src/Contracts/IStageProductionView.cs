using CalleTro.Production.Shared.Entities;

namespace CalleTro.Production.Shared.Contracts;

public interface IStageProductionView
{
    Task<List<StageProduction>> GetStageProductions();

    Task<List<StageProduction>?> GetRunningProductions();

    Task<StageProduction?> GetStageProductionById(int stageProductionId);

    Task<List<string>> GetStageProductionSimilarNames(string name);

    Task<bool> IsNameExists(string name);

    /// <summary>
    /// Gets stage productions with an in items of the specified IDs.
    /// </summary>
    /// <param name="ids">A collection of IDs that must match the <see cref="StageProduction.Id"/> property.</param>
    /// <returns>A list of stage productions.</returns>
    Task<List<StageProduction>?> GetStageProductionsByIds(IEnumerable<int> ids);

    Task<List<StageProduction>?> GetStageProductionsByDeviceId(int id);

    Task<bool?> GetStageProductionSoloControlFlag(int stageProductionId);
}
