/*
 * Defines the command that renames a stage production and changes its icon, along with its
 * handler. The handler copies only Id, Name and Icon into a new StageProductionDto and passes it
 * to UpdateProductionNameAndIconAsync. It returns that task without awaiting it.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Application.Shared;
using MediatR;

namespace CalleTro.Production.Application.Commands;

public class UpdateProductionCommand : StageProductionBaseRequest,
    IRequestWrapper<StageProductionDto>
{
    public string Name { get; }
    public string Icon { get; }

    public UpdateProductionCommand(int id, string name, string icon) : base(id)
    {
        Name = name;
        Icon = icon;
    }
}

public class UpdateStageProductionCommandHandler : IHandlerWrapper<UpdateProductionCommand,
    StageProductionDto>
{
    private readonly IProductionService _productionService;

    public UpdateStageProductionCommandHandler(IProductionService productionService)
    {
        _productionService = productionService;
    }

    public Task<ResponseResult<StageProductionDto>> Handle(UpdateProductionCommand request,
        CancellationToken cancellationToken)
    {
        // The service gets just these three fields. Any other DTO member it reads keeps its
        // default value.
        return _productionService.UpdateProductionNameAndIconAsync(new StageProductionDto
        {
            Id = request.Id,
            Name = request.Name,
            Icon = request.Icon
        });
    }
}
