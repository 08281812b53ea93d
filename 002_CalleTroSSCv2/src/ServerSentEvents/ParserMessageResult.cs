namespace CalleTro.SSCv2.ServerSentEvents;

/// <summary>
/// The fields of one server-sent message, as <see cref="MessageCreator"/> reads them from its lines.
/// </summary>
public class ParserMessageResult
{
    /// <summary>
    /// The whole text of the message.
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// Value of the "event:" line: open, message or close.
    /// </summary>
    public string? EventType { get; set; }

    /// <summary>
    /// Value of the "data:" lines, joined by line feeds; null when the message has no data line.
    /// </summary>
    public string? EventData { get; set; }

    /// <summary>
    /// Path of the "id:" line without its trailing numeric resource id.
    /// </summary>
    public string? ResourceUrl { get; set; }

    /// <summary>
    /// Trailing numeric segment of the "id:" line's path, if any.
    /// </summary>
    public string? ResourceId { get; set; }

    /// <summary>
    /// A message without an "event:" line (e.g. a comment-only keep-alive) is not complete.
    /// </summary>
    public bool IsComplete => !string.IsNullOrEmpty(EventType);
}
