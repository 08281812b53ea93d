/*
 * Reacts to a base station removed from a production by asking the base station service to delete
 * it and unsubscribe, using the event's id. The consume finishes when the service's task does.
 */
using MassTransit;
using CalleTro.Contracts.BaseStation;
using CalleTro.DeviceApiHub.BaseStation.Services;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Consumers;

public class BaseStationRemovedFromProductionConsumer : IConsumer<BaseStationRemovedFromProductionEvent>
{
    private readonly IBaseStationService _baseStationService;

    public BaseStationRemovedFromProductionConsumer(IBaseStationService baseStationService)
    {
        _baseStationService = baseStationService;
    }

    public Task Consume(ConsumeContext<BaseStationRemovedFromProductionEvent> context)
    {
        return _baseStationService.DeleteBaseStationAndUnsubscribe(context.Message.BaseStationId);
    }
}
