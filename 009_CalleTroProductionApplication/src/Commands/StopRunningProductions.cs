/*
 * An empty request that asks the production service to stop its running productions. The list of
 * integers the service produces is wrapped in a success result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Interfaces;
using MediatR;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Commands
{
    public class StopRunningProductionsCommand : IRequestWrapper<List<int>>
    {
    }
    public class StopRunningProductionsCommandHandler : IHandlerWrapper<StopRunningProductionsCommand, List<int>>
    {
        private readonly IProductionService _productionService;
        public StopRunningProductionsCommandHandler(IProductionService productionService)
        {
            _productionService = productionService;
        }
        public async Task<ResponseResult<List<int>>> Handle(StopRunningProductionsCommand request, CancellationToken cancellationToken)
        {
            // The literal true is the service's only argument; its meaning is defined by the
            // service.
            var result = await _productionService.StopRunningProductions(true);
            return ResponseResult.Ok(result);
        }
    }
}
