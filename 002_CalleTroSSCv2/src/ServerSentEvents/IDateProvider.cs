using System;

namespace CalleTro.SSCv2.ServerSentEvents
{
    /// <summary>
    /// Date provider for all fault tolerance features.
    /// </summary>
    public interface IDateProvider
    {
        /// <summary>
        /// Gets the current DateTime.
        /// </summary>
        /// <returns>(DateTimeOffset) The current date.</returns>
        DateTimeOffset GetCurrentDate();
    }
}
