/*
 * Read-only holder of an IP address, an error message and a base station id; unlike the other
 * argument types, it does not derive from EventArgs.
 */
namespace CalleTro.SSCv2.ServerSentEvents.Events;

public class SubscriptionErrorArgs
{
    public string IpAddress { get; }
    public string Message { get; }
    public int BaseStationId { get; }

    public SubscriptionErrorArgs(string ipAddress, string message, int baseStationId)
    {
        IpAddress = ipAddress;
        Message = message;
        BaseStationId = baseStationId;
    }
}
