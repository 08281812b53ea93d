/*
 * Records a newly added mobile terminal as a device on the named stage production, then saves that
 * production.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.Contracts.BaseStation;
using CalleTro.Production.Application.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace CalleTro.Production.Application.Consumers;

public class MobileTerminalAddedEventConsumer : IConsumer<MobileTerminalAddedEvent>
{
    private readonly IStageProductionRepository _repository;

    private readonly ILogger<MobileTerminalAddedEventConsumer> _logger;

    public MobileTerminalAddedEventConsumer(IStageProductionRepository repository,
        ILogger<MobileTerminalAddedEventConsumer> logger)
    {
        _repository = repository;
        _logger = logger;
    }

    public async Task Consume(ConsumeContext<MobileTerminalAddedEvent> context)
    {
        var stageProduction = await _repository.GetStageProductionById(context.Message.ProductionId);
        // An unknown production id is only logged; the method then returns normally without
        // throwing, so the message completes with no change.
        if (stageProduction is null)
        {
            _logger.LogError("Unable to find production with id:{id} during event {eventName}",
                context.Message.ProductionId, nameof(MobileTerminalAddedEvent));
            return;
        }

        // The new terminal id is stored with model MobileSet under the event's base station, but
        // only in memory until the update below persists it.
        stageProduction.AddOrUpdateDevice(context.Message.BaseStationId, DeviceModel.MobileSet, context.Message.NewMtId);
        await _repository.UpdateStageProduction(stageProduction);
    }
}
