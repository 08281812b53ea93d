using CalleTro.DeviceApiHub.Hubs;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;

namespace CalleTro.DeviceApiHub.Extensions;

/// <summary>
/// Extensions for mapping the SignalR hubs.
/// </summary>
public static class EndpointRouteBuilderExtensions
{
    /// <summary>
    /// Configures SignalR hubs.
    /// </summary>
    /// <param name="endpointRouteBuilder">The <see cref="IEndpointRouteBuilder"/> used to configure SignalR.</param>
    /// <exception cref="ArgumentNullException">Thrown when <see cref="IEndpointRouteBuilder"/> is null.</exception>
    public static void MapDeviceApiHub(this IEndpointRouteBuilder endpointRouteBuilder)
    {
        ArgumentNullException.ThrowIfNull(endpointRouteBuilder);
        endpointRouteBuilder.MapHub<DeviceApiEventHub>("/api/deviceApiHub");
        endpointRouteBuilder.MapHub<Sscv2EventHub>("/api/sscv2Hub");
    }
}
