/*
 * Tracks SSE clients in a two-level map from device IP to connection name to client. The outer map
 * is concurrent, while the inner dictionaries are plain and are changed only inside _lock, by Add
 * and TerminateClientConnection.
 */
using System.Collections.Concurrent;
using CalleTro.SSCv2.Interfaces;

namespace CalleTro.SSCv2Connector.Managers;

public class ClientConnectionPool
{
    private readonly object _lock = new();

    private readonly ConcurrentDictionary<string, Dictionary<string, ISseClient>> _connections = new();

    /// <summary>
    /// Copies only the outer map; the inner dictionaries in the result are the pool's own
    /// instances.
    /// </summary>
    public Dictionary<string, Dictionary<string, ISseClient>> Values =>
        _connections.ToDictionary(x => x.Key, x => x.Value);

    public bool Add(ConnectionConfiguration configuration, ISseClient client)
    {
        lock (_lock)
        {
            var dictionary = _connections.GetOrAdd(configuration.Ip, _ => []);
            return dictionary.TryAdd(configuration.ConnectionName, client);
        }
    }

    public bool TerminateAllClientConnections(string ip)
    {
        if (!_connections.TryGetValue(ip, out var clientConnections) || clientConnections == null) return false;

        // Keys are copied with ToArray first because each termination removes an entry from this
        // dictionary. The non-short-circuit & makes every connection get terminated: with three
        // connections where the second returns false, all three are still attempted and the result
        // is false.
        return clientConnections
            .Select(x => x.Key)
            .ToArray()
            .Select(type => TerminateClientConnection(ip, type))
            .Aggregate(true, (current, result) => current & result);
    }

    public bool TerminateClientConnection(string ip, string type)
    {
        lock (_lock)
        {
            if (!_connections.TryGetValue(ip, out var clientConnections) || clientConnections == null) return false;

            var connection = clientConnections.FirstOrDefault(x => x.Key == type);
            if (connection.Value == null) return false;

            connection.Value.Stop();
            connection.Value.ClearSubscriptions();
            clientConnections.Remove(connection.Key);

            // The IP entry is dropped once its last connection is gone.
            return clientConnections.Count != 0 || _connections.TryRemove(ip, out _);
        }
    }

    public ISseClient GetConnection(string ip, string connectionName)
    {
        if (!_connections.TryGetValue(ip, out var clientConnections) || clientConnections == null) return null;

        clientConnections.TryGetValue(connectionName, out var client);
        return client;
    }
}
