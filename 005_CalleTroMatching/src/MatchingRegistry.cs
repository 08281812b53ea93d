/*
 * Registers the matching part in two places. RegisterMatching adds MediatR handlers from this
 * assembly and the comparison, resilience and endpoint-naming services to the service container.
 * AddMatching adds this assembly's consumers and Courier activities, plus the matching saga, to a
 * MassTransit bus configurator.
 */
using CalleTro.Matching.Contracts.Interfaces;
using CalleTro.Matching.Interfaces;
using CalleTro.Matching.Services;
using MassTransit;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.Matching;

public static class MatchingRegistry
{
    public static IServiceCollection RegisterMatching(this IServiceCollection services)
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(MatchingRegistry).Assembly));
        // This is the only scoped registration here, so each scope gets its own
        // DeviceMatchingService; the services below are single shared instances.
        services.AddScoped<IDeviceMatchingService, DeviceMatchingService>();
        services.AddSingleton<ICalleTroEndpointNameFormatter, CalleTroEndpointNameFormatter>();
        services.AddSingleton<IMatchingResilienceStrategy, MatchingResilienceStrategy>();
        services.AddSingleton<IAudioLinkComparisonService, AudioLinkComparisonService>();
        services.AddSingleton<IAudioIOComparisonService, AudioIOComparisonService>();
        services.AddSingleton<IMobileTerminalComparisonService, MobileTerminalComparisonService>();
        services.AddSingleton<IRfChannelComparisonService, RfChannelComparisonService>();
        return services;
    }

    /// <summary>
    /// The consumers, the Courier activities and the matching saga (in-memory repository) on the bus.
    /// </summary>
    public static void AddMatching(this IBusRegistrationConfigurator bus)
    {
        bus.AddConsumers(typeof(MatchingRegistry).Assembly);
        bus.AddActivities(typeof(MatchingRegistry).Assembly);
        // Saga instances are kept only in process memory, so the state of running matching
        // processes is lost when the process restarts.
        bus.AddSagaStateMachine<MatchingStateMachine, MatchingState>().InMemoryRepository();
    }
}
