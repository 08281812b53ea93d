/*
 * Declares how server-sent-event connections to devices are managed. Connections are added from a
 * configuration and removed either by IP and type or all at once for an IP. Subscriptions are
 * added or removed per connection name, and events are raised for incoming messages and for
 * connections opening or closing.
 */
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2.ServerSentEvents.Events;
using CalleTro.SSCv2Connector.Events;

namespace CalleTro.SSCv2Connector.Managers;

public interface ISseManager
{
    event EventHandler<MessageReceivedEventArgs>? MessageReceived;
    event EventHandler<ConnectionClosedEventArgs>? ClientConnectionClosed;
    event EventHandler<ConnectionOpenedEventArgs>? ClientConnectionOpened;
    Dictionary<string, Dictionary<string, ISseClient>> CurrentClients { get; }
    Task<SscResponseResult<string>> AddConnection(ConnectionConfiguration configuration, CancellationToken cancellationToken);
    bool RemoveConnection(string ip, string type);
    bool RemoveAllConnections(string ip);
    Task<SscResponseResult<string>> AddSubscriptions(string ip, string connectionName, string[] subscriptions);
    Task<SscResponseResult<string>> RemoveSubscriptions(string ip, string connectionName, string[] subscriptions);
}
