/*
 * Wraps the name and icon for a new production in a request and hands them to the production
 * service. The service's response is returned unchanged through the mediator pipeline. The handler
 * holds nothing but the injected service and does no validation of its own.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Enums;
using CalleTro.Production.Application.Interfaces;
using MediatR;
using System.Threading.Tasks;
using System.Threading;

namespace CalleTro.Production.Application.Commands
{
    public class AddProductionCommand : IRequestWrapper<StageProductionDto>
    {
        /// <summary>
        /// A constant, so it is read through the type and not through an instance; its value is the
        /// production-list-changed message kind.
        /// </summary>
        public const StageProductionMessageType MessageType = StageProductionMessageType.StageProductionListChanged;

        public string Icon { get; set; }
        public string Name { get; set; }
        public AddProductionCommand(string icon, string name)
        {
            Icon = icon;
            Name = name;
        }
    }
    public class AddStageProductionCommandHandler : IHandlerWrapper<AddProductionCommand, StageProductionDto>
    {
        private readonly IProductionService _productionService;
        public AddStageProductionCommandHandler(IProductionService productionService)
        {
            _productionService = productionService;
        }
        public Task<ResponseResult<StageProductionDto>> Handle(AddProductionCommand request, CancellationToken cancellationToken)
        {
            // The service takes the name before the icon, the reverse of the command constructor's
            // order.
            return _productionService.CreateProductionAsync(request.Name, request.Icon);
        }
    }

}
