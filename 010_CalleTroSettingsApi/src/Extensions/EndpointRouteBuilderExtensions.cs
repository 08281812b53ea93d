/*
 * Registers SettingsHub as a SignalR endpoint at /api/settingsHub, throwing ArgumentNullException
 * first if the route builder passed in is null.
 */
using CalleTro.Settings.Api.Hub;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;

namespace CalleTro.Settings.Api.Extensions;

public static class EndpointRouteBuilderExtensions
{
    public static void MapSettingsHub(this IEndpointRouteBuilder endpointRouteBuilder)
    {
        ArgumentNullException.ThrowIfNull(endpointRouteBuilder);

        endpointRouteBuilder.MapHub<SettingsHub>("/api/settingsHub");
    }
}
