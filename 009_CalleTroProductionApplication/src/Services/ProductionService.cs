/*
 * Coordinates the stage production lifecycle: creation, renaming, deletion, state switches and
 * device mapping. Each operation reads and writes through the repository and then notifies
 * listeners. Switching a production online, or creating a new one, first sets every running
 * production offline. Going offline persists the state, then closes device connections and updates
 * the production context. Going online persists, notifies, opens connections and updates the
 * context. Deletion publishes one bus event per mapped device. Invalid input returns error keys
 * inside response results instead of throwing.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Contracts.BaseStation;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Extensions;
using CalleTro.Production.Application.Hub;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Application.Models;
using CalleTro.Production.Shared.Entities;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.Production.Application.Services
{
    public class ProductionService : IProductionService
    {
        private readonly IStageProductionRepository _repository;
        private readonly IProductionNameValidator _productionNameValidator;
        private readonly IProductionStateNotifier _productionStateNotifier;
        private readonly IProductionContextService _productionContextService;
        private readonly IDeviceApiHub _deviceApiHub;
        private readonly IBus _busPublisher;
        private readonly ILogger<ProductionService> _logger;


        public ProductionService(IStageProductionRepository repository, IBus busPublisher, IProductionNameValidator productionNameValidator,
                                    IProductionStateNotifier productionStateNotifier, IDeviceApiHub deviceApiHub, IProductionContextService productionContextService,
                                    ILogger<ProductionService> logger)
        {
            _repository = repository;
            _productionNameValidator = productionNameValidator;
            _productionStateNotifier = productionStateNotifier;
            _deviceApiHub = deviceApiHub;
            _productionContextService = productionContextService;
            _busPublisher = busPublisher;
            _logger = logger;
        }

        /// <summary>
        /// Collects the existing names that begin with the requested one and lets
        /// StageProductionName derive the name it returns from them.
        /// </summary>
        public async Task<string> GetStageProductionAvailableName(string name)
        {
            var existingNames = await _repository.GetStageProductionSimilarNames(name);
            var stageProductionName = new StageProductionName(name, existingNames);

            return stageProductionName.NewName;
        }

        public async Task<ResponseResult<bool>> UpdateProductionStateAsync(int productionId, string state)
        {
            var stageProduction = await _repository.GetStageProductionById(productionId);
            if (stageProduction is null)
                return ResponseResult.NotFound<bool>("api_error_production_does_not_exist");
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "1" parses
            // even when no member has that value.
            if (!Enum.TryParse(state, out ProductionState productionState))
                return ResponseResult.ValidationError<bool>("api_error_production_state_not_valid");
            // Requesting the current state still reports success, and nothing is persisted,
            // notified or reconnected.
            if(stageProduction.ProductionState == productionState)
                return ResponseResult.Ok(true);

            // Any parsed state other than Online takes the offline path, which always stores
            // Offline.
            if (productionState == ProductionState.Online)
            {
                // The target is not Online (checked above), so it is not among the running
                // productions taken offline first. Those productions go offline without a
                // state-change notification, because the default flag is false.
                await ChangeAllRunningToOffline();
                await ChangeToOnline(stageProduction);
            }
            else
                await ChangeToOffline(stageProduction, sendNotification: true);

            return ResponseResult.Ok(true);
        }

        /// <summary>
        /// Takes all online productions offline concurrently and returns their ids. An empty list
        /// means either none were running or an ArgumentNullException was caught and logged. A
        /// production whose update fails is only logged inside ChangeToOffline, and its id is still
        /// returned.
        /// </summary>
        private async Task<List<int>> ChangeAllRunningToOffline(bool sendNotification = false)
        {
            var tasks = new List<Task>();

            try
            {
                var runningProductions = await _repository.GetRunningProductions();
                if (runningProductions.Count == 0)
                    return new List<int>();
                runningProductions.ForEach(production =>
                {
                    tasks.Add(ChangeToOffline(production, sendNotification));
                });

                await Task.WhenAll(tasks);

                return runningProductions.ConvertAll(x => x.Id);
            }
            catch (ArgumentNullException ex)
            {
                _logger.LogError(ex, "Could not stop running productions");
            }

            return new List<int>();
        }

        private async Task ChangeToOffline(StageProduction production, bool sendNotification = false)
        {
            // The notification and the debug log happen only when the offline state was persisted.
            if (await ChangeProductionStateOffline(production))
            {
                if(sendNotification)
                    await _productionStateNotifier.ProductionStateChanged(production.MapToStageProductionDto());

                _logger.LogDebug("Production {Id} changed to offline", production.Id);
            }
            else
                _logger.LogError("Production {Id} could not be changed to offline", production.Id);
        }

        /// <summary>
        /// The state is persisted and broadcast before device connections open and the context is
        /// told. This path continues whatever the update returns.
        /// </summary>
        private async Task ChangeToOnline(StageProduction production)
        {
            production.SetProductionState(ProductionState.Online);
            await _repository.UpdateStageProduction(production);
            await _productionStateNotifier.ProductionStateChanged(production.MapToStageProductionDto());
            await _deviceApiHub.OpenConnections(production.Id);
            await _productionContextService.ChangeProductionState(production.Id, ProductionState.Online);
        }

        private async Task<bool> ChangeProductionStateOffline(StageProduction production)
        {
            production.SetProductionState(ProductionState.Offline);
            var result = await _repository.UpdateStageProduction(production);
            // When the update fails, device connections stay open and the context is left
            // unchanged. The false result goes back to ChangeToOffline, which logs it.
            if (!result)
            {
                _logger.LogError("Could not update stageProduction {ProductionId} to offline", production.Id);
                return result;
            }

            _logger.LogDebug("Closing connection to devices in stageProduction {ProductionId}", production.Id);
            await _deviceApiHub.CloseConnections(production.Id);
            await _productionContextService.ChangeProductionState(production.Id, ProductionState.Offline);

            return result;
        }

        public async Task<ResponseResult<StageProductionDto>> DeleteProductionAsync(int productionId)
        {
            var stageProduction = await _repository.GetStageProductionById(productionId);
            if (stageProduction is null)
                return ResponseResult.NotFound<StageProductionDto>("api_error_production_does_not_exist");

            // The lookup above means the repository's indexer is not asked for an unknown id.
            if (!await _repository.RemoveStageProduction(stageProduction.Id))
                return ResponseResult.Fail<StageProductionDto>("api_error_production_was_not_deleted");

            _logger.LogDebug("Deleted stageProduction with id {Id} ", productionId);

            await _productionStateNotifier.ProductionDeleted(new ProductionDeletedMessage(productionId));

            var tasks = new List<Task>();
            // The entity was read before removal, so its mapped devices are still available. One
            // removal event is published per device, and all publishes are awaited together.
            foreach (var device in stageProduction.GetMappedDevices())
            {
                tasks.Add(_busPublisher.Publish(new BaseStationRemovedFromProductionEvent(device.DeviceId, productionId)));
            }

            await Task.WhenAll(tasks);

            return ResponseResult.Ok(stageProduction.MapToStageProductionDto());
        }

        public async Task<ResponseResult<StageProductionDto>> AssignMobileTerminalToProduction(int productionId, int bsId, int mtId)
        {
            var stageProduction = await _repository.GetStageProductionById(productionId);
            if (stageProduction == null)
                return ResponseResult.NotFound<StageProductionDto>("api_error_production_does_not_exist");

            // Only a device already mapped to this production as a base station can take a mobile
            // terminal. AddOrUpdateDevice then records mtId against bsId.
            var device = stageProduction.GetDevice(bsId);
            if(device == null)
                return ResponseResult.ValidationError<StageProductionDto>(message: "api_error_basestation_with_id_was_not_found");
            if(device.DeviceModel != DeviceModel.BaseStation)
                return ResponseResult.ValidationError<StageProductionDto>(message: "api_error_cannot_assign_mt_to_non_bs_device");

            stageProduction.AddOrUpdateDevice(bsId, DeviceModel.BaseStation, mtId);
            await _repository.UpdateStageProduction(stageProduction);

            return ResponseResult.Ok(stageProduction.MapToStageProductionDto());
        }

        /// <summary>
        /// Other callers use this entry point; unlike a state switch, it can ask for a notification
        /// for each production taken offline.
        /// </summary>
        public Task<List<int>> StopRunningProductions(bool sendNotification = false)
        {
            return ChangeAllRunningToOffline(sendNotification);
        }

        public async Task<ResponseResult<StageProductionDto>> CreateProductionAsync(string name, string icon)
        {
            // A null or empty name is replaced with a name derived from "Untitled", and that name
            // still goes through the validator.
            if (string.IsNullOrEmpty(name))
                name = await GetStageProductionAvailableName("Untitled");

            var result = await _productionNameValidator.ValidateAsync(name);
            if (result.ErrorType != ErrorType.None)
                return ResponseResult.ValidationError<StageProductionDto>(result.Message!);

            // Every running production is taken offline without notifications before the new one
            // is stored.
            await ChangeAllRunningToOffline(false);

            // The repository assigns the Id, so the DTO built next carries the new id.
            var createdStageProduction = await _repository.AddStageProduction(new StageProduction(name, null, icon, DateTime.Now, false));

            var dto = createdStageProduction.MapToStageProductionDto();
            
            await _productionStateNotifier.ProductionCreated(dto);
            
            return ResponseResult.Ok(dto);
        }

        public async Task<ResponseResult<StageProductionDto>> UpdateProductionNameAndIconAsync(StageProductionDto production)
        {
            var persistedProduction = await _repository.GetStageProductionById(production.Id);
            if (persistedProduction is null)
                return ResponseResult.NotFound<StageProductionDto>("api_error_production_does_not_exist");

            if (string.IsNullOrEmpty(production.Name))
                return ResponseResult.ValidationError<StageProductionDto>("api_error_production_name_cannot_be_null_or_empty");

            // An unchanged name skips the validator, for example when only the icon is edited. The
            // result is still an Ok result, so the error check below passes.
            var result = production.Name == persistedProduction.Name
                ? ResponseResult.Ok(production.Name)
                : await _productionNameValidator.ValidateAsync(production.Name);
            if (result.ErrorType != ErrorType.None)
                return ResponseResult.ValidationError<StageProductionDto>(result.Message!);

            persistedProduction.Icon = production.Icon;
            persistedProduction.Name = production.Name;
            persistedProduction.Modified = BuildingBlocks.Application.Wrappers.SystemTime.Now;

            await _repository.UpdateStageProduction(persistedProduction);

            var dto = persistedProduction.MapToStageProductionDto();
            
            await _productionStateNotifier.ProductionStateChanged(dto);

            return ResponseResult.Ok(dto);
        }

        public async Task<ResponseResult<bool>> UpdateMappedDevice(int productionId, List<MappedDevice> mappedDevice)
        {
            var persistedProduction = await _repository.GetStageProductionById(productionId);
            if (persistedProduction is null)
                return ResponseResult.NotFound<bool>("api_error_production_does_not_exist");

            // The given list is passed to SetMappedDevices and persisted. Unlike the other
            // updates, no notification is sent and the update result is not checked.
            persistedProduction.SetMappedDevices(mappedDevice);
            await _repository.UpdateStageProduction(persistedProduction);

            return ResponseResult.Ok(true);
        }
    }
}
