/*
 * A typed hub with no methods; it only carries server-pushed IProductionHub calls.
 */
using CalleTro.Production.Application.Hub;
using Microsoft.AspNetCore.SignalR;

namespace CalleTro.Production.Api.Hub;

public class StageProductionHub : Hub<IProductionHub>
{
}
