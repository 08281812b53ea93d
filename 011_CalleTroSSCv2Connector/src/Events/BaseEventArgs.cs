/*
 * Common event data (device IP, base station ID, timestamp) that only derived classes can set.
 */
namespace CalleTro.SSCv2Connector.Events;

public class BaseEventArgs : EventArgs
{
    public string DeviceIp { get; protected set; } = string.Empty;
    public int BaseStationId { get; protected set; }
    public long Timestamp { get; protected set; }
}
