/*
 * Handles an unpaired-terminal event from the bus by removing that terminal from the stored
 * production. It loads the production named in the event and, if none exists, logs an error and
 * returns. Otherwise the entity removes the terminal for the given base station and the production
 * is saved.
 */
using CalleTro.Contracts.MobileTerminals;
using CalleTro.Production.Application.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Consumers
{
    public class MobileTerminalUnpairedEventConsumer : IConsumer<MobileTerminalUnpairedEvent>
    {
        private readonly IStageProductionRepository _repository;
        private readonly ILogger<MobileTerminalUnpairedEventConsumer> _logger;
        public MobileTerminalUnpairedEventConsumer(IStageProductionRepository repository, ILogger<MobileTerminalUnpairedEventConsumer> logger)
        {
            _repository = repository;
            _logger = logger;
        }
        public async Task Consume(ConsumeContext<MobileTerminalUnpairedEvent> context)
        {
            var stageProduction = await _repository.GetStageProductionById(context.Message.ProductionId);
            if (stageProduction == null)
            {
                _logger.LogError("Unable to find production with id:{id} during event {eventName}", context.Message.ProductionId, nameof(MobileTerminalUnpairedEvent));
                // Returning normally means the message is consumed without an exception, so it is
                // not treated as failed.
                return;
            }
            stageProduction.RemoveMobileTerminal(context.Message.BaseStationId, context.Message.MobileTerminalId);
            await _repository.UpdateStageProduction(stageProduction);
        }
    }
}
