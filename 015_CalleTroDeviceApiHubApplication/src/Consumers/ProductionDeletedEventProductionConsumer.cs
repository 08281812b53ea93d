/*
 * Handles a production-deleted message from the MassTransit bus by passing its ProductionId to the
 * production context service. The task is handed straight back, so a failure in DeleteProduction
 * fails the consume.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces;

using CalleTro.Contracts.Production;

using MassTransit;

namespace CalleTro.DeviceApiHub.Application.Consumers;

public class ProductionDeletedEventProductionConsumer : IConsumer<ProductionDeletedEvent>
{
    private readonly IProductionContextService _productionStateService;

    public ProductionDeletedEventProductionConsumer(IProductionContextService productionStateService)
    {
        _productionStateService = productionStateService;
    }

    public Task Consume(ConsumeContext<ProductionDeletedEvent> context)
    {
        return _productionStateService.DeleteProduction(context.Message.ProductionId);
    }
}
