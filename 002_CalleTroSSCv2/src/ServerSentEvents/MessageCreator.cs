namespace CalleTro.SSCv2.ServerSentEvents;

/// <summary>
/// Reads the lines of one server-sent message, e.g.
/// <code>
/// event: message
/// id: /api/audio/links/5
/// data: {"name":"Link 5"}
/// </code>
/// "event:" gives the event type, "data:" the payload (several data lines are joined by line feeds),
/// "id:" the resource path; a last segment made only of digits is split off as the resource id.
/// Lines starting with ':' are comments; unknown fields are ignored.
/// </summary>
public static class MessageCreator
{
    public static ParserMessageResult CreateMessageResult(ReadOnlySpan<char> message)
    {
        var result = new ParserMessageResult { Message = message.ToString() };

        foreach (var line in message.EnumerateLines())
        {
            var colon = line.IndexOf(':');
            if (colon <= 0)
            {
                continue;
            }

            var field = line[..colon];
            var value = line[(colon + 1)..];
            if (value.StartsWith(" "))
            {
                value = value[1..];
            }

            switch (field)
            {
                case "event":
                    result.EventType = value.ToString();
                    break;
                case "data":
                    result.EventData = result.EventData == null ? value.ToString() : result.EventData + "\n" + value.ToString();
                    break;
                case "id":
                    SetResource(result, value);
                    break;
            }
        }

        return result;
    }

    private static void SetResource(ParserMessageResult result, ReadOnlySpan<char> path)
    {
        var lastSlash = path.LastIndexOf('/');
        var lastSegment = path[(lastSlash + 1)..];
        if (lastSlash > 0 && !lastSegment.IsEmpty && !lastSegment.ContainsAnyExceptInRange('0', '9'))
        {
            result.ResourceUrl = path[..lastSlash].ToString();
            result.ResourceId = lastSegment.ToString();
            return;
        }

        result.ResourceUrl = path.ToString();
    }
}
