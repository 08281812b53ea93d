/*
 * Immutable event data with a device IP address, a base station id and a connection name, all
 * fixed at construction through getter-only properties.
 */
namespace CalleTro.SSCv2.ServerSentEvents.Events;

public class ConnectionClosedEventArgs : EventArgs
{
    public string IpAddress { get; }
    public int BaseStationId { get; }
    public string ConnectionName { get; }

    public ConnectionClosedEventArgs(string ipAddress, int baseStationId, string connectionName)
    {
        IpAddress = ipAddress;
        BaseStationId = baseStationId;
        ConnectionName = connectionName;
    }
}
