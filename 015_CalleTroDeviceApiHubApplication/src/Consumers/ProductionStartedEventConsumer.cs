/*
 * When a production starts, loads every base station tied to that production and hands them to the
 * production context service to take offline. It then marks each base station DTO offline and
 * saves it.
 */
using CalleTro.DeviceApiHub.Shared.Interfaces;

using CalleTro.Contracts.Production;

using MassTransit;

using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.Application.Consumers;

public class ProductionStartedEventConsumer : IConsumer<ProductionStartedEvent>
{
    private readonly IProductionContextService _productionStateService;
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;

    public ProductionStartedEventConsumer(IProductionContextService productionStateService, IDeviceApiHubRepository deviceApiHubRepository)
    {
        _productionStateService = productionStateService;
        _deviceApiHubRepository = deviceApiHubRepository;
    }

    public async Task Consume(ConsumeContext<ProductionStartedEvent> context)
    {
        var devices = await _deviceApiHubRepository.GetBaseStationsByProductionId(context.Message.ProductionId);
        await _productionStateService.SetProductionToOfflineState(devices);

        var updates = new List<Task>();

        foreach (var device in devices)
        {
            // The DTOs are changed only after SetProductionToOfflineState has been given them.
            device.SetToOfflineState();
            updates.Add(_deviceApiHubRepository.UpdateBaseStation(device));
        }

        // The saves run concurrently and all of them are awaited. With no base stations the list
        // is empty and this completes at once.
        await Task.WhenAll(updates);
    }
}
