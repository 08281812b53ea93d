/*
 * Handles UpdateMappedDeviceCommand by passing its production id and mapping list unchanged to the
 * production service's UpdateMappedDevice and returning that result as is. This handler does no
 * lookup or validation of its own, so any not-found or error result comes from the service.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Interfaces;
using MediatR;

namespace CalleTro.Production.Application.Commands
{
    public class UpdateMappedDeviceCommandHandler : IHandlerWrapper<UpdateMappedDeviceCommand, bool>
    {
        private readonly IProductionService _productionService;

        public UpdateMappedDeviceCommandHandler(IProductionService productionService)
        {
            _productionService = productionService;
        }

        public async Task<ResponseResult<bool>> Handle(UpdateMappedDeviceCommand request, CancellationToken cancellationToken)
        {
            return await _productionService.UpdateMappedDevice(request.ProductionId, request.MappedDevices);
        }
    }
}
