/*
 * After device matching finishes, the SSE connection for the matched IP is closed, then reopened
 * with the device id only if the production is on air.
 */
using MassTransit;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.Matching.Shared.Events;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Consumers;

public class DeviceMatchingCompletedConsumer : IConsumer<DeviceMatchingCompleted>
{
    private IBaseStationSseManager _baseStationSseManager;
    private IProductionContextService _productionContextService;

    public DeviceMatchingCompletedConsumer(IBaseStationSseManager baseStationSseManager, IProductionContextService productionContextService)
    {
        this._baseStationSseManager = baseStationSseManager;
        this._productionContextService = productionContextService;
    }

    public async Task Consume(ConsumeContext<DeviceMatchingCompleted> context)
    {
        // Closing first means a device in a production that is not on air ends with no connection,
        // while an on-air one gets a fresh connection tied to the new device id.
        _baseStationSseManager.CloseConnection(context.Message.IpAddress);

        var productionState = await _productionContextService.GetProductionState(context.Message.ProductionId);
        if (productionState == ProductionState.OnAir)
        {
            await _baseStationSseManager.OpenConnection(context.Message.IpAddress, context.Message.DeviceId);
        }
    }
}
