/*
 * Reads the solo-control flag of one stored production and returns it; nothing is written. An
 * unknown id gives a not-found result with an error key instead of a false value. This lets
 * callers tell a missing production apart from one whose flag is off.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Interfaces;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Commands
{
    public class GetSoloControlCommand : IRequestWrapper<bool>
    {
        public int ProductionId { get; }

        public GetSoloControlCommand(int productionId)
        {
            ProductionId = productionId;
        }
    }

    public class GetUsageMarkForProductionCommandHandler : IHandlerWrapper<GetSoloControlCommand, bool>
    {
        private readonly IStageProductionRepository _repository;
        private const string ProductionNotFound = "api_error_production_id_is_not_valid";

        public GetUsageMarkForProductionCommandHandler(IStageProductionRepository repository)
        {
            _repository = repository;
        }
        public async Task<ResponseResult<bool>> Handle(GetSoloControlCommand request, CancellationToken cancellationToken)
        {
            var production = await _repository.GetStageProductionById(request.ProductionId);

            if (production == null)
            {
                // Uses the not-found result kind, where the duplicate handler uses a plain failure
                // for the same situation.
                return ResponseResult.NotFound<bool>(ProductionNotFound);
            }
            return ResponseResult.Ok(production.SoloControl);
        }
    }
}
