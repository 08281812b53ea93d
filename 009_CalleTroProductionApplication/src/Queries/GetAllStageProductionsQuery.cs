/*
 * Returns every stored stage production to the caller. The query type carries no parameters; its
 * handler reads the full list from the repository, maps it to DTOs and wraps it in a successful
 * response result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Extensions;
using CalleTro.Production.Application.Interfaces;

namespace CalleTro.Production.Application.Queries
{
    public class GetAllStageProductionsQuery : IRequestWrapper<IEnumerable<StageProductionDto>>
    {

    }

    public class GetAllStageProductionsQueryHandler : IHandlerWrapper<GetAllStageProductionsQuery, IEnumerable<StageProductionDto>>
    {
        private readonly IStageProductionRepository _repository;

        public GetAllStageProductionsQueryHandler(IStageProductionRepository repository)
        {
            _repository = repository;
        }

        public async Task<ResponseResult<IEnumerable<StageProductionDto>>> Handle(GetAllStageProductionsQuery request, CancellationToken cancellationToken)
        {
            // The handler has no not-found or failure branch. An empty store still produces an Ok
            // result, because the repository returns an empty list rather than null.
            var stageProductions = await _repository.GetStageProductions();

            return ResponseResult.Ok(stageProductions.MapToStageProductionsDto());
        }
    }
}
