/*
 * Sends production created, state-changed and deleted events to every connected hub client through
 * the injected hub context, so application code can notify without holding a hub instance. Each
 * method returns the send task for its caller to await.
 */
using System.Threading.Tasks;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.Hub;
using Microsoft.AspNetCore.SignalR;

namespace CalleTro.Production.Api.Hub;

public class ProductionStateNotifier : IProductionStateNotifier
{
    private readonly IHubContext<StageProductionHub, IProductionHub> _hubContext;

    public ProductionStateNotifier(IHubContext<StageProductionHub, IProductionHub> hubContext)
    {
        _hubContext = hubContext;
    }
    
    public Task ProductionStateChanged(StageProductionDto production)
    {
        return _hubContext.Clients.All.ProductionStateChanged(production);
    }

    public Task ProductionDeleted(ProductionDeletedMessage message)
    {
        return _hubContext.Clients.All.ProductionDeleted(message);
    }
    
    public Task ProductionCreated(StageProductionDto production)
    {
        return _hubContext.Clients.All.ProductionCreated(production);
    }
}
