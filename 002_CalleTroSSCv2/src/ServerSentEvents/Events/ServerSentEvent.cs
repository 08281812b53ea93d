/*
 * Defines the event hierarchy the factory produces. A shared base holds the resource, raw payload
 * and timing fields. Beneath it are an open event carrying a session id, a timestamped close
 * event, and three timestamped message subtypes that differ only by type.
 */
namespace CalleTro.SSCv2.ServerSentEvents.Events;

public abstract class BaseServerSentEvent : ITracking, IMeasurable
{
    public EventType EventType { get; protected set; }
    public string ResourceId
    {
        get;
        set;
    }

    public string RawData
    {
        get;
        set;
    }

    public string ResourceUrl
    {
        get;
        set;
    } = string.Empty;

    public ulong TicketId
    {
        get;
        set;
    }

    /// <summary>
    /// Set by StreamParser to the time the read containing this event returned.
    /// </summary>
    public DateTimeOffset StartProcessingTime { get; set; }
}

public sealed class OpenServerSentEvent : BaseServerSentEvent
{
    public string SessionUUID { get; set; }

    public OpenServerSentEvent()
    {
    }
}

public class CloseServerSentEvent : BaseServerSentEvent
{
    public long Timestamp { get; set; }

    public CloseServerSentEvent(long timestamp)
    {
        this.EventType = EventType.Close;
        Timestamp = timestamp;
    }
}

/// <summary>
/// Update, create and remove events all carry EventType.Message, so consumers tell them apart by
/// runtime type, which the factory chooses from the payload.
/// </summary>
public class ServerSentEvent : BaseServerSentEvent
{
    public long Timestamp { get; set; }

    public ServerSentEvent(long timestamp)
    {
        this.EventType = EventType.Message;
        Timestamp = timestamp;
    }
}

public sealed class UpdateServerSentEvent : ServerSentEvent
{
    public UpdateServerSentEvent(long timestamp) : base(timestamp)
    {
    }
}

public sealed class CreateResourceServerSentEvent : ServerSentEvent
{
    public CreateResourceServerSentEvent(long timestamp) : base(timestamp)
    {
    }
}

public sealed class RemoveResourceServerSentEvent : ServerSentEvent
{
    public RemoveResourceServerSentEvent(long timestamp) : base(timestamp)
    {
    }
}
