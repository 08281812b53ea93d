/*
 * Removes several mobile terminals, identified by index, from one base station of the production
 * named in the event, then saves the production. Unlike the single-terminal consumer, the entity
 * receives indexes and not terminal ids. An unknown production is logged and the message counts as
 * handled.
 */
using CalleTro.Contracts.Production;
using CalleTro.Production.Application.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Consumers
{
    public class ProductionRemoveMobileTerminalsEventConsumer : IConsumer<ProductionRemoveMobileTerminalsEvent>
    {
        private readonly IStageProductionRepository _repository;
        private readonly ILogger<ProductionRemoveMobileTerminalsEventConsumer> _logger;
        public ProductionRemoveMobileTerminalsEventConsumer(IStageProductionRepository repository, ILogger<ProductionRemoveMobileTerminalsEventConsumer> logger)
        {
            _repository = repository;
            _logger = logger;
        }
        public async Task Consume(ConsumeContext<ProductionRemoveMobileTerminalsEvent> context)
        {
            var stageProduction = await _repository.GetStageProductionById(context.Message.ProductionId);
            if (stageProduction == null)
            {
                _logger.LogError("Unable to find production with id:{id} during event {eventName}", context.Message.ProductionId, nameof(ProductionRemoveMobileTerminalsEvent));
                return;
            }
            // The index list is passed on as received; the repository write follows only if this
            // call returns.
            stageProduction.RemoveMobileTerminals(context.Message.BaseStationId, context.Message.MobileTerminalIndexes);
            await _repository.UpdateStageProduction(stageProduction);
        }
    }
}
