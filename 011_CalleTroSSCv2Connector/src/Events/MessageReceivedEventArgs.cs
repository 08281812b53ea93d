/*
 * Event data pairing one received server-sent event with the base station ID and device IP it
 * belongs to; SseManager raises it per event.
 */
using CalleTro.SSCv2.ServerSentEvents.Events;

namespace CalleTro.SSCv2Connector.Events;

public class MessageReceivedEventArgs : BaseEventArgs
{
    public MessageReceivedEventArgs(int baseStationId, string deviceIp, BaseServerSentEvent @event)
    {
        BaseStationId = baseStationId;
        DeviceIp = deviceIp;
        Event = @event;
    }

    public BaseServerSentEvent Event { get; }
}
