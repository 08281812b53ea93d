/*
 * Maps a parsed message result to a concrete event according to its type string and logs each
 * event at debug level. Open payloads are deserialized as JSON into OpenMessage. Close and message
 * events are stamped with the date provider's current time in Unix milliseconds, and for messages
 * the payload decides which subtype is built.
 */
using System.Text.Json;
using CalleTro.SSCv2.Extensions;
using Microsoft.Extensions.Logging;

namespace CalleTro.SSCv2.ServerSentEvents.Events;

public class ServerSentEventFactory : IServerSentEventFactory
{
    private readonly IDateProvider _dateProvider;
    private readonly ILogger<ServerSentEventFactory> _logger;
    /// <summary>
    /// Web defaults use camelCase naming and case-insensitive matching, so keys such as
    /// "sessionUUID" or "path" bind to OpenMessage.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOptions = new (JsonSerializerDefaults.Web);

    public ServerSentEventFactory(IDateProvider dateProvider, ILogger<ServerSentEventFactory> logger)
    {
        _dateProvider = dateProvider;
        _logger = logger;
    }
    
    public BaseServerSentEvent CreateEvent(ParserMessageResult result)
    {
        // Read once per call, although open events never use it.
        var timestamp = _dateProvider.GetCurrentDate().ToUnixTimeMilliseconds();
        switch (result.EventType)
        {
            case "open":
                var openEvent = CreateOpenServerSentEvent(result);
                _logger.LogSSCv2Debug("ResourceUrl: {ResourceUrl}", openEvent.ResourceUrl);
                return openEvent;
            case "close":
                _logger.LogSSCv2Debug("Closing subscription channel");
                return new CloseServerSentEvent(timestamp);
            case "message":
                break;
            default:
                // The exception propagates out of StreamParser.ParseAsync and ends that
                // enumeration.
                throw new InvalidOperationException("Unknown message [type]:" + result.EventType + "\n[message]:" + result.Message);
        }

        var messageEvent = CreateServerSentEvent(result, timestamp);
        // Messages for this one resource URL are still built and returned, but they are not
        // logged.
        if (messageEvent.ResourceUrl != "/api/audio/levels")
        {
            _logger.LogSSCv2Debug("{ResourceUrl};{ResourceId};{RawData}", messageEvent.ResourceUrl, messageEvent.ResourceId,
                messageEvent.RawData);
        }

        return messageEvent;
    }

    private static OpenServerSentEvent CreateOpenServerSentEvent(ParserMessageResult result)
    {
        // An open event takes its ResourceUrl from the payload's Path, not from
        // result.ResourceUrl.
        var payload = result.EventData ?? "";
        var openMessage = result.EventData == null
            ? null
            : JsonSerializer.Deserialize<OpenMessage>(payload, _jsonOptions);

        return new OpenServerSentEvent
        {
            RawData = payload,
            SessionUUID = openMessage?.SessionUUID,
            ResourceUrl = openMessage?.Path ?? "",
        };
    }

    /// <summary>
    /// Null EventData gives a remove event and the exact text "{}" gives a create event. Anything
    /// else, including "{ }" or "[]", gives an update event.
    /// </summary>
    private static ServerSentEvent CreateServerSentEvent(ParserMessageResult result, long timestamp)
    {
        if (result.EventData == null)
        {
            return new RemoveResourceServerSentEvent(timestamp)
            {
                RawData = result.EventData,
                ResourceUrl = result.ResourceUrl ?? "",
                ResourceId = result.ResourceId
            };
        }
        
        if (result.EventData.Equals("{}"))
        {
            return new CreateResourceServerSentEvent(timestamp)
            {
                RawData = result.EventData,
                ResourceUrl = result.ResourceUrl ?? "",
                ResourceId = result.ResourceId
            };
        }
        
        return new UpdateServerSentEvent(timestamp)
        {
            RawData = result.EventData,
            ResourceUrl = result.ResourceUrl ?? string.Empty,
            ResourceId = result.ResourceId
        };
    }
}
