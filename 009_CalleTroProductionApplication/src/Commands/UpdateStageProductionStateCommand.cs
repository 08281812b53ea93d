/*
 * Defines the command that sets a stage production's state, along with its handler. The handler
 * passes the id and the state string straight to UpdateProductionStateAsync and returns that task
 * without awaiting it.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Application.Shared;
using MediatR;

namespace CalleTro.Production.Application.Commands;

public class UpdateProductionStateCommand :
    StageProductionBaseRequest, IRequestWrapper<bool>
{
    /// <summary>
    /// The state arrives as a nullable string, not an enum. A null or unrecognised value is
    /// forwarded as is, so any parsing or rejection is up to the service.
    /// </summary>
    public string? ProductionState { get; }
    public UpdateProductionStateCommand(int id, string? productionState) : base(id)
    {
        ProductionState = productionState;
    }
}

public class UpdateStageProductionStateCommandHandler :
    IHandlerWrapper<UpdateProductionStateCommand, bool>
{
    private readonly IProductionService _productionService;

    public UpdateStageProductionStateCommandHandler(IProductionService productionService)
    {
        _productionService = productionService;
    }

    public Task<ResponseResult<bool>> Handle(UpdateProductionStateCommand request, CancellationToken cancellationToken)
    {
        return _productionService.UpdateProductionStateAsync(request.Id, request.ProductionState);
    }
}
