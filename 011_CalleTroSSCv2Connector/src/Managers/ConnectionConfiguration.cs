/*
 * Immutable description of one SSE connection: the device IP and connection name that key it in
 * the pool, the base station ID attached to its events, the initial subscriptions, and two
 * behaviour flags, each enabled by its own argument or by useMarkConnectionTimeout.
 */
namespace CalleTro.SSCv2Connector.Managers;

public class ConnectionConfiguration(
    string ip,
    int baseStationId,
    string connectionName,
    IEnumerable<string> subscriptions,
    bool notifyConnectionChanged = false,
    bool automaticReconnect = false,
    bool useMarkConnectionTimeout = false)
{
    public string Ip { get; } = ip;
    public int BaseStationId { get; } = baseStationId;
    public string ConnectionName { get; } = connectionName;
    public IEnumerable<string> Subscriptions { get; } = subscriptions;
    // The main connection (useMarkConnectionTimeout) reports its state changes and reconnects by itself.
    public bool NotifyConnectionChanged { get; } = notifyConnectionChanged || useMarkConnectionTimeout;
    public bool AutomaticReconnect { get; } = automaticReconnect || useMarkConnectionTimeout;
}
