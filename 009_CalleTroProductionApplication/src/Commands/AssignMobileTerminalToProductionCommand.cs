/*
 * Carries a production id, a device id and a mobile terminal id through the mediator to the
 * production service, which performs the assignment and produces the updated production. The
 * properties are get-only, so a request cannot be changed after construction. The handler passes
 * the three values on in the same order and returns the service's task directly, without awaiting
 * it.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Interfaces;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Commands
{
    public class AssignMobileTerminalToProductionCommand : IRequestWrapper<StageProductionDto>
    {
        public int ProductionId { get; }
        public int DeviceId { get; }
        public int MobileTerminalId { get; }

        public AssignMobileTerminalToProductionCommand(int productionId, int deviceId, int mobileTerminalId)
        {
            ProductionId = productionId;
            DeviceId = deviceId;
            MobileTerminalId = mobileTerminalId;
        }
    }

    public class AssignMobileTerminalToProductionCommandHandler : IHandlerWrapper<AssignMobileTerminalToProductionCommand, StageProductionDto>
    {
        private readonly IProductionService _productionService;

        public AssignMobileTerminalToProductionCommandHandler(IProductionService productionService)
        {
            _productionService = productionService;
        }
        public Task<ResponseResult<StageProductionDto>> Handle(AssignMobileTerminalToProductionCommand request, CancellationToken cancellationToken)
        {
            // The cancellation token is not passed on, so cancelling the request does not reach
            // the service call.
            return _productionService.AssignMobileTerminalToProduction(request.ProductionId, request.DeviceId, request.MobileTerminalId);
        }
    }
}
