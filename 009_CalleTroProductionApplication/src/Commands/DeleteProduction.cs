/*
 * Turns a production id into a delete request and passes it to the production service's
 * asynchronous delete, returning whatever response that service builds. The id is stored by the
 * shared base request type, so this command adds only its message-kind constant.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Enums;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Application.Shared;
using MediatR;
using System.Threading;
using System.Threading.Tasks;


namespace CalleTro.Production.Application.Commands
{
    public class DeleteProductionCommand : StageProductionBaseRequest, IRequestWrapper<StageProductionDto>
    {
        public const StageProductionMessageType MessageType = StageProductionMessageType.DeviceListChanged;

        public DeleteProductionCommand(int id) : base(id){}
    }

    public class DeleteStageProductionCommandHandler : IHandlerWrapper<DeleteProductionCommand, StageProductionDto>
    {
        private readonly IProductionService _productionService;

        public DeleteStageProductionCommandHandler(IProductionService productionService)
        {
            _productionService = productionService;
        }

        public Task<ResponseResult<StageProductionDto>> Handle(DeleteProductionCommand request, CancellationToken cancellationToken)
        {
            // The task is returned without being awaited, so any failure surfaces in the caller's
            // await and not inside this method.
            return _productionService.DeleteProductionAsync(request.Id);
        }
    }
}
