/*
 * Fetches one stage production by the id carried in the query, which hands it to the shared base
 * request. The handler asks the repository for that id. It returns either a NotFound result
 * carrying a fixed error key or an Ok result holding the mapped DTO.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Extensions;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Application.Shared;

namespace CalleTro.Production.Application.Queries
{
    public class GetStageProductionQuery : StageProductionBaseRequest, IRequestWrapper<StageProductionDto>
    {
        public GetStageProductionQuery(int id) : base(id)
        {
        }
    }

    public class GetStageProductionQueryHandler : IHandlerWrapper<GetStageProductionQuery, StageProductionDto>
    {
        private readonly IStageProductionRepository _repository;
        private const string ProductionNotFound = "api_error_production_id_is_not_valid";

        public GetStageProductionQueryHandler(IStageProductionRepository repository)
        {
            _repository = repository;
        }

        public async Task<ResponseResult<StageProductionDto>> Handle(GetStageProductionQuery query, CancellationToken cancellationToken)
        {
            var persistedProduction = await _repository.GetStageProductionById(query.Id);
            // A missing id is reported as NotFound, not as an exception. The repository's
            // TryGetValue lookup leaves the result null for unknown keys.
            if (persistedProduction == null)
                return ResponseResult.NotFound<StageProductionDto>(ProductionNotFound);

            return ResponseResult.Ok(persistedProduction.MapToStageProductionDto());
        }
    }
}
