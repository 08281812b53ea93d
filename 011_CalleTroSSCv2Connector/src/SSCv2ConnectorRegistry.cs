/*
 * Extension method that registers the connector's services. The connector, password holder and SSE
 * manager are singletons and the SSE client factory is scoped; device communication services are
 * then added from configuration.
 */
using CalleTro.SSCv2;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2Connector.Connector;
using CalleTro.SSCv2Connector.Factories;
using CalleTro.SSCv2Connector.Managers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.SSCv2Connector;

public static class SSCv2ConnectorRegistry
{
    public static void RegisterSSCv2Connector(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton<ISSCv2Connector, Connector.SSCv2Connector>();
        services.AddScoped<ISseClientFactory, SseClientFactory>();
        services.AddSingleton<IDevicePasswordHolder, DevicePasswordHolder>();
        // SseManager is a singleton, so its client pool is shared application-wide; it resolves
        // the scoped factory through a scope it creates itself.
        services.AddSingleton<ISseManager, SseManager>();
        services.RegisterDeviceCommunication(configuration);
    }
}
