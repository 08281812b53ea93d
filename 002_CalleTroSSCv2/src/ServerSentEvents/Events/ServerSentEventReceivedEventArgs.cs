/*
 * Immutable event data pairing a parsed server-sent event with an IP address.
 */
namespace CalleTro.SSCv2.ServerSentEvents.Events;

public class ServerSentEventReceivedEventArgs : EventArgs
{
    public string IpAddress { get; }
    public BaseServerSentEvent Event { get; }

    public ServerSentEventReceivedEventArgs(string ipAddress, BaseServerSentEvent @event)
    {
        IpAddress = ipAddress;
        Event = @event;
    }
}
