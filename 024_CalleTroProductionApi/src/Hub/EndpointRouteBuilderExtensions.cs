/*
 * Exposes StageProductionHub at /api/productionHub so clients can connect for production
 * notifications; a null builder throws ArgumentNullException.
 */
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.Production.Api.Hub;

public static class EndpointRouteBuilderExtensions
{
    /// <summary>
    /// Adds production hub to the <see cref="IEndpointRouteBuilder"/>.
    /// </summary>
    /// <param name="endpointRouteBuilder">The <see cref="IEndpointRouteBuilder"/> to add to.</param>
    public static void MapProductionHub(this IEndpointRouteBuilder endpointRouteBuilder)
    {
        ArgumentNullException.ThrowIfNull(endpointRouteBuilder);
        endpointRouteBuilder.MapHub<StageProductionHub>("/api/productionHub");
    }
}
