/*
 * Switches a production into solo control and, if the production is under way, applies the usage
 * mark to its running base stations. The flag is saved first, and a production that has not
 * started stops there with success. Otherwise the handler collects the IP addresses of base
 * stations whose state is Running and sends them to the usage-mark service in one call. If any
 * result is unsuccessful, it unsets the mark on the same addresses and saves the flag back as
 * false.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.UsageMark;
using CalleTro.Production.Application.Interfaces;
using MediatR;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Commands
{
    
    public class SetSoloControlCommand : IRequestWrapper<bool>
    {
        public int ProductionId { get; }

        public SetSoloControlCommand(int productionId)
        {
            ProductionId = productionId;
        }
    }

    public class SetUsageMarkProductionCommandHandler : IHandlerWrapper<SetSoloControlCommand, bool>
    {
        private readonly IUsageMarkCommunicationService _usageMarkCommunicationService;
        private readonly IStageProductionRepository _repository;
        private readonly IDeviceApiHubRepository _deviceApiHubRepository;
        private readonly IProductionContextRepository _productionContextRepository;

        private const string ProductionNotFound = "api_error_production_id_is_not_valid";
        private const string UnableToSetUsageMark = "api_error_unable_to_set_usage_mark_for_production";

        public SetUsageMarkProductionCommandHandler(IUsageMarkCommunicationService usageMarkCommunicationService, IStageProductionRepository repository, 
            IDeviceApiHubRepository deviceApiHubRepository, IProductionContextRepository productionContextRepository)
        {
            _usageMarkCommunicationService = usageMarkCommunicationService;
            _repository = repository;
            _deviceApiHubRepository = deviceApiHubRepository;
            _productionContextRepository = productionContextRepository;
        }
        public async Task<ResponseResult<bool>> Handle(SetSoloControlCommand request, CancellationToken cancellationToken)
        {
            var production = await _repository.GetStageProductionById(request.ProductionId);
            
            if (production == null)
            {
                return ResponseResult.NotFound<bool>(ProductionNotFound);
            }
            // The flag is stored before any device is contacted; only the failure path below
            // clears it again.
            production.SoloControl = true;
            await _repository.UpdateStageProduction(production);
            if (production.ProductionState == BuildingBlocks.Contracts.Enums.ProductionState.NotStarted)
            {
                return ResponseResult.Ok(true);
            }
            var devices = await _deviceApiHubRepository.GetBaseStationsByProductionId(request.ProductionId);
            // Example: with three stations of which two are Running, the list holds two addresses,
            // and the third station is neither marked nor unmarked.
            List<string> ipsToProcess = new List <string>();
            foreach (var device in devices)
            {
                var status = await _productionContextRepository.GetDeviceState(device.Id);
                if (status == BuildingBlocks.Contracts.Enums.DeviceStateInProduction.Running)
                {
                    ipsToProcess.Add(device.IpAddress);
                }
            }
            var result = await _usageMarkCommunicationService.SetUsageMarkAllForDevicesInProduction(ipsToProcess);
            // A single unsuccessful result is enough to trigger the rollback. With an empty result
            // sequence, All returns true and the call succeeds.
            if (!result.All(r => r.IsSuccessful))
            {
                // The unset targets the whole list, including stations whose mark succeeded.
                await _usageMarkCommunicationService.UnsetUsageMarkForAllDevicesInProduction(ipsToProcess);
                production.SoloControl = false;
                await _repository.UpdateStageProduction(production);
                return ResponseResult.Fail<bool>(UnableToSetUsageMark);
            }
            return ResponseResult.Ok(true);
        }
    }

}
