/*
 * Records a newly added base station, with its model and mobile terminal ids, on the production
 * named in the event, then saves the production. A missing production is logged, and the event is
 * dropped without an error.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.Contracts.BaseStation;
using CalleTro.Production.Application.Interfaces;
using MassTransit;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace CalleTro.Production.Application.Consumers
{

    public class NewDeviceEventConsumer : IConsumer<NewDeviceAddedEvent>
    {
        private readonly IStageProductionRepository _repository;
        private readonly ILogger<NewDeviceEventConsumer> _logger;
        public NewDeviceEventConsumer(IStageProductionRepository repository, ILogger<NewDeviceEventConsumer> logger)
        {
            _repository = repository;
            _logger = logger;
        }
        public async Task Consume(ConsumeContext<NewDeviceAddedEvent> context)
        {
            var stageProduction = await _repository.GetStageProductionById(context.Message.ProductionId);
           if (stageProduction == null)
            {
                _logger.LogError("Unable to find production with id:{id} during event {eventName}", context.Message.ProductionId, nameof(NewDeviceAddedEvent));
                return;
            }
            // Enum.Parse throws if the model text matches no DeviceModel name, so the exception
            // leaves Consume before anything is saved; the match is case-sensitive.
            stageProduction.AddOrUpdateDevice(context.Message.BaseStationId, Enum.Parse<DeviceModel>(context.Message.DeviceModel), context.Message.MobileTerminalIds);
            await _repository.UpdateStageProduction(stageProduction);
        }
    }

}
