/*
 * Registers the device-communication services, a named HTTP client with custom certificate
 * checking, and three option sections with the dependency injection container. Each interface maps
 * to one implementation with a fixed lifetime: singletons share one instance for the whole
 * application, the server-sent-events service gets one instance per scope, and the path, file and
 * file-processor helpers get a new instance per resolution.
 */
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents;
using CalleTro.SSCv2.Services;
using CalleTro.SSCv2.Strategies;
using CalleTro.SSCv2.Wrappers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CalleTro.SSCv2.Settings;

namespace CalleTro.SSCv2;

/// <summary>
/// Provides extension methods for registering device communication dependencies.
/// </summary>
public static class SSCv2Registry
{
    /// <summary>
    /// Registers device communication-related services for background API communication with the devices.
    /// </summary>
    /// <param name="services">The service collection to add services to.</param>
    /// <param name="configuration">The application configuration.</param>
    public static void RegisterDeviceCommunication(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton<IDeviceCommunicationV2, DeviceCommunicationV2>();
        services.AddScoped<IServerSideEventsCommunication, ServerSideEventsCommunication>();
        // As a singleton, the sequencer's cached item list is shared by all callers for the
        // application's lifetime, and so is the file processor it captures.
        services.AddSingleton<ICommunicationSequencer, CommunicationSequencer>();
        services.AddSingleton<IHttpProxyClient, HttpProxyClient>();
        services.AddSingleton<IDeviceResilienceStrategy, DeviceResilienceStrategy>();
        services.AddSingleton<IDateProvider, DateProvider>();
        services.AddTransient<IPathWrapper, PathWrapper>();
        services.AddTransient<IFileWrapper, FileWrapper>();
        services.AddTransient<IFileProcessor, FileProcessor>();
        services.AddSingleton<IWakeUpDetector, WakeUpDetector>();
        // Registers the shared default Rx scheduler instance, so every consumer resolving
        // IScheduler gets that same scheduler.
        services.AddSingleton<System.Reactive.Concurrency.IScheduler>(System.Reactive.Concurrency.Scheduler.Default);

        // Only clients created under the name "DeviceClient" get the handler configured below.
        services.AddHttpClient("DeviceClient")
            .ConfigurePrimaryHttpMessageHandler(sp =>
            {
                // UseProxy is false, so requests go straight to the device and ignore any system
                // proxy.
                return new HttpClientHandler
                {
                    ClientCertificateOptions = ClientCertificateOption.Manual,
                    ServerCertificateCustomValidationCallback = (httpRequestMessage, cert, chain, policyErrors) =>
                    {
                        // The validator is resolved each time a server certificate is checked, so
                        // it must be registered by then or GetRequiredService throws. Host is null
                        // when the request has no URI. The standard policyErrors are not passed
                        // on, so the validator's result alone accepts or rejects the connection.
                        var certificateValidator = sp.GetRequiredService<ICertificateValidator>();
                        var host = httpRequestMessage.RequestUri?.Host;
                        return certificateValidator.Validate(cert, host);
                    },
                    UseProxy = false
                };
            });

        // Missing keys keep the class defaults: for example, the wake-up interval stays 15 and the
        // trigger offset 30, while the ConnectionResilience integers stay 0.
        services.Configure<WakeUpDetectionSettings>(configuration.GetSection(WakeUpDetectionSettings.SectionName));
        services.Configure<ConnectionResilience>(configuration.GetSection(ConnectionResilience.SectionName));
        services.Configure<DeviceConnectionSettings>(configuration.GetSection(DeviceConnectionSettings.SectionName));
    }
}
