namespace CalleTro.SSCv2.ServerSentEvents;

/// <summary>
/// Counts the reconnect attempts of an SSE client: the attempts in a row, limited by the maximum
/// given, and the total budget left, which is the maximum squared (as many rounds of attempts as
/// one round has attempts).
/// </summary>
public class RetryAttempt(int maxRetryAttempts)
{
    private readonly long _totalRetryAttempts = (long)maxRetryAttempts * maxRetryAttempts;

    /// <summary>
    /// Gets the attempts made in a row.
    /// </summary>
    public long Count { get; private set; }

    /// <summary>
    /// Gets the attempts left in the total budget.
    /// </summary>
    public long CountTotal { get; private set; } = (long)maxRetryAttempts * maxRetryAttempts;

    /// <summary>
    /// Gets a value indicating whether more attempts in a row were made than allowed.
    /// </summary>
    public bool Exceeded => Count > maxRetryAttempts;

    /// <summary>
    /// Gets a value indicating whether the total budget is spent.
    /// </summary>
    public bool ExceededTotally => CountTotal < 0;

    public void Increment() => Count++;

    public void DecrementTotal() => CountTotal--;

    public void Reset() => Count = 0;

    public void ResetTotal() => CountTotal = _totalRetryAttempts;
}
