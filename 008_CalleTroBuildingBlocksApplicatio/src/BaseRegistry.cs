/*
 * Registers token reading, event creation and wrapper services with the dependency injection
 * container through one extension method on IServiceCollection.
 */
using CalleTro.BuildingBlocks.Application.ExternalServices;
using CalleTro.BuildingBlocks.Application.Factories;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.BuildingBlocks.Application;

public static class BaseRegistry
{
    public static void RegisterTokenAccess(this IServiceCollection services)
    {
        // Scoped registrations give each scope its own TokenHandler, so a token set on it stays
        // within that scope.
        services.AddScoped<IEventsFactory, EventsFactory>();
        services.AddScoped<ITokenHandler, TokenHandler>();
        services.AddScoped<IJwtSecurityTokenHandlerWrapper, JwtSecurityTokenHandlerWrapper>();

        // These two factories hold no state, so one shared instance serves the whole container.
        services.AddSingleton<IConcurrentDictionaryFactory, ConcurrentDictionaryFactory>();
        services.AddSingleton<ISchedulerFactory, SchedulerFactory>();
    }
}
