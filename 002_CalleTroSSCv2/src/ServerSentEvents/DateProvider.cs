namespace CalleTro.SSCv2.ServerSentEvents;

/// <inheritdoc />
public class DateProvider : IDateProvider
{
    /// <inheritdoc />
    public DateTimeOffset GetCurrentDate() => DateTimeOffset.UtcNow;
}
