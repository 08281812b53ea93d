/*
 * Copies an existing production under a different name and stores the copy. The handler loads the
 * source through the repository and asks the production service for a name derived from the
 * original. It then builds the copy with the entity's static duplicate factory, saves it, and maps
 * the saved entity to a DTO for the response.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Enums;
using CalleTro.Production.Application.Extensions;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Application.Shared;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Commands
{
    public class DuplicateProductionCommand : StageProductionBaseRequest, IRequestWrapper<StageProductionDto>
    {
        public DuplicateProductionCommand(int id) : base(id)
        {
        }

    }
    public class DuplicateStageProductionCommandHandler : IHandlerWrapper<DuplicateProductionCommand, StageProductionDto>
    {
        private readonly IProductionService _service;
        private readonly IStageProductionRepository _repository;

        public DuplicateStageProductionCommandHandler(IProductionService service, IStageProductionRepository repository)
        {
            _service = service;
            _repository = repository;
        }
        public async Task<ResponseResult<StageProductionDto>> Handle(DuplicateProductionCommand request, CancellationToken cancellationToken)
        {
            var stageProduction = await _repository.GetStageProductionById(request.Id);
            // A missing source ends the request as a failure carrying an error key, before any
            // name lookup or write takes place.
            if(stageProduction == null)
            {
                return ResponseResult.Fail<StageProductionDto>("api_error_production_does_not_exist");
            }
            // The source name goes to the service, which supplies the name the copy is created
            // with.
            var newName = await _service.GetStageProductionAvailableName(stageProduction.Name);
            var duplicatedStageProduction = CalleTro.Production.Shared.Entities.StageProduction.Duplicate(stageProduction, newName);
            await _repository.AddStageProduction(duplicatedStageProduction);
            return ResponseResult.Ok(duplicatedStageProduction.MapToStageProductionDto());
        }
    }

}
