/*
 * Handles the command that clears solo control on a stage production. It loads the production,
 * stores SoloControl as false and, unless the production has not started yet, tells the base
 * stations linked to that production to drop their usage mark. The flag is written before any
 * device is contacted, so a production that has not started only gets the stored change.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.Production.Application.Interfaces;
using MediatR;

namespace CalleTro.Production.Application.Commands
{
    public class UnsetUsageMarkOnProductionCommandHandler : IHandlerWrapper<UnsetSoloControlCommand, bool?>
    {
        private readonly IUsageMarkCommunicationService _usageMarkCommunicationService;
        private readonly IStageProductionRepository _repository;
        private readonly IDeviceApiHubRepository _deviceApiHubRepository;

        public UnsetUsageMarkOnProductionCommandHandler(
            IUsageMarkCommunicationService usageMarkCommunicationService,
            IStageProductionRepository repository,
            IDeviceApiHubRepository deviceApiHubRepository
            )
        {
            _usageMarkCommunicationService = usageMarkCommunicationService;
            _repository = repository;
            _deviceApiHubRepository = deviceApiHubRepository;
        }

        /// <summary>
        /// Error key returned in the NotFound result when no production matches the requested id.
        /// </summary>
        private const string ProductionNotFound = "api_error_production_id_is_not_valid";

        public async Task<ResponseResult<bool?>> Handle(UnsetSoloControlCommand request, CancellationToken cancellationToken)
        {
            var stageProduction = await _repository.GetStageProductionById(request.ProductionId);
            if (stageProduction == null)
            {
                // An unknown id stops here, before anything is written or any device is contacted.
                return ResponseResult.NotFound<bool?>(ProductionNotFound);
            }

            stageProduction.SoloControl = false;
            await _repository.UpdateStageProduction(stageProduction);
            
            // if production is not running, no need to send usage mark
            if (stageProduction.ProductionState == ProductionState.NotStartedYet)
                return ResponseResult.Ok<bool?>(true);

            // Base stations are looked up by the request's production id. Their IP addresses are
            // projected into a list in the same order and passed on together in one call.
            var baseStations = await _deviceApiHubRepository.GetBaseStationsByProductionId(request.ProductionId);
            var baseStationIpAddresses = baseStations.ConvertAll(d => d.IpAddress);

            await _usageMarkCommunicationService.UnsetUsageMarkForAllDevicesInProduction(baseStationIpAddresses);
            
            return ResponseResult.Ok<bool?>(true);
        }
    }
}
