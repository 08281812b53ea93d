/*
 * Detaches a mobile terminal from a device within a production and tells other services about it.
 * The handler loads the production and lets the entity remove the terminal. It then saves the
 * entity, publishes a removal message with the device and terminal ids on the MassTransit bus, and
 * returns the mapped production. Saving comes before publishing, so the message is sent only after
 * the removal is stored.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Contracts.MobileTerminals;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Extensions;
using CalleTro.Production.Application.Interfaces;
using MassTransit;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Commands
{
    public class RemoveMobileTerminalFromProductionCommand : IRequestWrapper<StageProductionDto>
    {
        public int ProductionId { get; }
        public int DeviceId { get; }
        public int MobileTerminalId { get; }

        public RemoveMobileTerminalFromProductionCommand(int productionId, int deviceId, int mobileTerminalId)
        {
            ProductionId = productionId;
            DeviceId = deviceId;
            MobileTerminalId = mobileTerminalId;
        }
    }

    public class RemoveMobileTerminalFromProductionCommandHandler : IHandlerWrapper<RemoveMobileTerminalFromProductionCommand, StageProductionDto>
    {
        private readonly IStageProductionRepository _repository;
        private readonly IBus _busPublisher;
        public RemoveMobileTerminalFromProductionCommandHandler(IStageProductionRepository repository, IBus busPublisher)
        {
            _repository = repository;
            _busPublisher = busPublisher;
        }
        public async Task<ResponseResult<StageProductionDto>> Handle(RemoveMobileTerminalFromProductionCommand request, CancellationToken cancellationToken)
        {
            var stageProduction = await _repository.GetStageProductionById(request.ProductionId);

            if (stageProduction == null)
            {
                // An unknown production stops here with not-found; nothing is saved or published.
                return ResponseResult.NotFound<StageProductionDto>("api_error_production_does_not_exist");
            }
            stageProduction.RemoveMobileTerminal(request.DeviceId, request.MobileTerminalId);
            await _repository.UpdateStageProduction(stageProduction);
            // The request's token lets the publish be cancelled; if the publish fails, the removal
            // has already been saved.
            await _busPublisher.Publish(new MobileTerminalRemovedFromProduction(request.DeviceId, request.MobileTerminalId), cancellationToken);
            // An empty message accompanies the success result.
            return ResponseResult.Ok(stageProduction.MapToStageProductionDto(), string.Empty);
        }
    }
}
