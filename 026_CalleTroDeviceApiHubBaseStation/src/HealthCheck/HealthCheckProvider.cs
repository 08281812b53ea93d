/*
 * Gives the health check a flat list of the SSE clients to probe, taking them from the SSE manager
 * and leaving out every connection that is in the Disconnected state.
 */
using System.Collections.Generic;
using System.Linq;
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents;
using CalleTro.SSCv2Connector.Managers;

namespace CalleTro.DeviceApiHub.BaseStation.HealthCheck;

public class HealthCheckProvider : IHealthCheckProvider
{
    private readonly ISseManager _sseManager;

    public HealthCheckProvider(ISseManager sseManager)
    {
        _sseManager = sseManager;
    }

    public List<KeyValuePair<string, ISseClient>> GetClientsForHealthCheck()
    {
        // Flattens the nested map, keeping the outer key and dropping the inner key. For example,
        // a key "A" with two connections, one Disconnected, yields one pair ("A", client).
        return (from client in _sseManager.CurrentClients
                from connection in client.Value
                    .Where(connection =>
                        connection.Value.CurrentState != SseClientState.Disconnected)
                select new KeyValuePair<string, ISseClient>(client.Key,
                    connection.Value))
            .ToList();
    }
}
