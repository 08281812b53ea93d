namespace CalleTro.SSCv2.ServerSentEvents
{
    /// <summary>
    /// Describes all SSE Client States.
    /// </summary>
    public enum SseClientState
    {
        /// <summary>
        /// Is disconnected.
        /// </summary>
        Disconnected = 0,

        /// <summary>
        /// Is disconnected intentionally, probably manually triggered.
        /// This is the initial state, because nothing is expected after constructor run.
        /// </summary>
        Shutdown = 1,

        /// <summary>
        /// The client is trying to connect to watch server side events.
        /// </summary>
        Probing = 2,

        /// <summary>
        /// Is connected to a device.
        /// </summary>
        Connected = 3,

        /// <summary>
        /// The client is trying to reconnect, because it has been lost before.
        /// </summary>
        Reconnection = 4,

        /// <summary>
        /// The connection is lost because an error.
        /// Use a conditional reconnect to avoid network flooding and CPU load issues.
        /// </summary>
        Failed = 5,

        /// <summary>
        /// The connection is lost because an error.
        /// This state has been prepare for future usages, when the connection will be
        /// re-estabilished in a moment.
        /// </summary>
        FailedWithRetry = 6,

        /// <summary>
        /// The tablet is probably out of memory or is suspended.
        /// This state has been prepare for future usages, when the connection will be
        /// re-estabilished in a moment.
        /// </summary>
        Suspended = 7,

        /// <summary>
        /// The connection is healthy; like Connected, reaching it restores the retry budgets.
        /// </summary>
        Healthy = 8,

        // Other names callers use for the states above.
        Ready = Connected,
        ErrorState = Failed,
        ReconnectionNeeded = FailedWithRetry,
        Holding = Suspended,
        PendingStop = Suspended,
        Stopping = Disconnected,
        StoppedState = Shutdown
    }
}
