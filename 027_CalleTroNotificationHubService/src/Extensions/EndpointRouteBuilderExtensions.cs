using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;

namespace CalleTro.NotificationHub.Service.Extensions;

/// <summary>
/// Provides extension methods for <see cref="IEndpointRouteBuilder"/>.
/// </summary>
public static class EndpointRouteBuilderExtensions
{
    /// <summary>
    /// Maps the notification hub endpoint.
    /// </summary>
    /// <param name="endpointRouteBuilder">The <see cref="IEndpointRouteBuilder"/> to configure.</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="endpointRouteBuilder"/> is null.</exception>
    public static void MapNotificationHub(this IEndpointRouteBuilder endpointRouteBuilder)
    {
        ArgumentNullException.ThrowIfNull(endpointRouteBuilder);
        endpointRouteBuilder.MapHub<NotificationHub>("/api/notificationHub");
    }
}
