/*
 * Serves stage productions from an in-memory collection keyed by production id, exposed by the
 * injected database abstraction; writes go through its update and remove calls. Reads filter or
 * look up the collection synchronously and wrap the result in already completed tasks.
 * AddStageProduction assigns new ids as one more than the largest existing key.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Shared.Contracts;
using CalleTro.Production.Shared.Entities;

namespace CalleTro.Production.Application.Repositories
{
    public class StageProductionRepository : IStageProductionRepository, IStageProductionView
    {
        private readonly IDataBase<StageProduction> _dataBase;


        public StageProductionRepository(IDataBase<StageProduction> dataBase)
        {
            _dataBase = dataBase;
        }

        /// <inheritdoc />
        public Task<List<StageProduction>> GetStageProductions()
        {
            return Task.FromResult(_dataBase.Collection.Values.ToList());
        }

        /// <inheritdoc />
        public Task<List<StageProduction>> GetRunningProductions()
        {
            return Task.FromResult(_dataBase.Collection.Values.Where(x =>
                x.ProductionState == ProductionState.Online).ToList());
        }

        /// <inheritdoc />
        public Task<StageProduction?> GetStageProductionById(int stageProductionId)
        {
            // An unknown id leaves production null, so callers get a completed task holding null
            // instead of an exception.
            _dataBase.Collection.TryGetValue(stageProductionId, out var production);
            return Task.FromResult(production);
        }

        /// <inheritdoc />
        public Task<List<string>> GetStageProductionSimilarNames(string name)
        {
            // StartsWith here is case-sensitive and culture-sensitive. For the name "Show", both
            // "Show" and "Show 2" are returned, and the service uses these to derive an unused
            // name.
            return Task.FromResult(_dataBase.Collection.Values
                .Where(production => production.Name.StartsWith(name)).Select(prod => prod.Name).ToList());
        }

        /// <inheritdoc />
        public async Task<StageProduction> AddStageProduction(StageProduction stageProduction)
        {
            // Ids grow from the current maximum key. An empty store gives id 1, and keys 1 and 4
            // give id 5. Freed ids are reused only when the highest one was deleted.
            int counter = 0;
            if (_dataBase.Collection.Count > 0)
            {
                counter = _dataBase.Collection.Keys.Max();
            }

            counter++;
            stageProduction.Id = counter;

            await _dataBase.UpdateCollection(stageProduction);
            return stageProduction;
        }

        /// <inheritdoc />
        public async Task<bool> RemoveStageProduction(int stageProductionId)
        {
            // The indexer throws KeyNotFoundException for an unknown id, so callers must look the
            // production up first, as the service's delete does.
            return await _dataBase.RemoveFromCollection(_dataBase.Collection[stageProductionId]);
        }

        /// <inheritdoc />
        public async Task<bool> UpdateStageProduction(StageProduction stageProduction)
        {
            return await _dataBase.UpdateCollection(stageProduction);
        }

        /// <inheritdoc />
        public Task<bool> IsNameExists(string name)
        {
            return Task.FromResult(_dataBase.Collection.Values.Any(prod => prod.Name == name));
        }

        /// <inheritdoc />
        public Task<List<StageProduction>> GetStageProductionsByIds(IEnumerable<int> ids)
        {
            // Contains is evaluated against ids once per stored production, so a lazily built ids
            // sequence is enumerated repeatedly.
            return Task.FromResult(_dataBase.Collection.Values.Where(production => ids.Contains(production.Id)).ToList());
        }

        /// <inheritdoc />
        public Task<List<StageProduction>> GetStageProductionsByDeviceId(int id)
        {
            return Task.FromResult(_dataBase.Collection.Values.Where(production => production.GetMappedDevices()
                .Any(device => device.DeviceId == id)).ToList());
        }

        /// <inheritdoc />
        public Task<bool?> GetStageProductionSoloControlFlag(int stageProductionId)
        {
            // The by-id lookup returns an already completed task, so reading Result does not
            // block. A missing production yields null rather than false.
            var stageProduction = GetStageProductionById(stageProductionId);
            if (stageProduction?.Result == null)
                return Task.FromResult<bool?>(null);

            return Task.FromResult<bool?>(stageProduction.Result.SoloControl);
        }
    }
}
