namespace CalleTro.SSCv2.ServerSentEvents.Events
{
    /// <summary>
    /// The EventSource interface is updated to poll run time values in MAD108.
    /// The EventSource messages are of 3 types: open, message, and close.
    ///
    /// Source: https://www.w3schools.com/tags/att_event_type.asp
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// When a connection to a server is opened, an open event is sent to the EventSource onopen property.
        /// </summary>
        Open = 0,

        /// <summary>
        /// When data is received, a message event is sent to the EventSource onmessage property.
        /// </summary>
        Message = 1,

        /// <summary>
        /// When a connection is closed, a close event is sent to the EventSource onclose property.
        /// The close event occurs when the network connection is disconnected.
        /// The readyState changes to EventSource.CLOSED, the error event occurs, and then the close event occurs.
        /// </summary>
        Close = 2
    }
}
