/*
 * Immutable event data recording a move from one SseClientState to another along with a retry
 * count, all fixed at construction.
 */
namespace CalleTro.SSCv2.ServerSentEvents.Events;

public class ConnectionChangedEventArgs : EventArgs
{
    public SseClientState PreviousState { get; }
    public SseClientState CurrentState { get; }

    public long RetryCount { get; }

    public ConnectionChangedEventArgs(SseClientState previousState,
                                      SseClientState currentState,
                                      long retryCount)
    {
        PreviousState = previousState;
        CurrentState = currentState;
        RetryCount = retryCount;
    }
}
