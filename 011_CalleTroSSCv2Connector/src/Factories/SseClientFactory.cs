/*
 * Creates a new SseClient on each call from dependencies injected once into the factory, so all
 * clients from one factory instance share the same proxy client, SSE communication, resilience
 * options, logger factory and wake-up detector.
 */
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents;
using CalleTro.SSCv2.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CalleTro.SSCv2Connector.Factories;

public class SseClientFactory(
    IServerSideEventsCommunication sseCommunication,
    ILoggerFactory loggerFactory,
    IHttpProxyClient httpProxyClient,
    IOptions<ConnectionResilience> options,
    IWakeUpDetector wakeUpDetector) : ISseClientFactory
{
    public ISseClient CreateSseClient()
    {
        return new SseClient(httpProxyClient, sseCommunication, options, loggerFactory, wakeUpDetector);
    }
}
