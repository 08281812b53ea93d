/*
 * Groups the interference severity levels that a base station reports.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models;

public class Interference
{
    /// <summary>
    /// The numeric values rise with severity from None (0) to High (3), so levels can be compared
    /// as numbers.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// severity none.
        /// </summary>
        None = 0,

        /// <summary>
        /// Basestation reports a low detected interference.
        /// </summary>
        Low = 1,

        /// <summary>
        /// Basestation reports a mid detected interference.
        /// </summary>
        Mid = 2,

        /// <summary>
        /// Basestation reports a high detected interference.
        /// </summary>
        High = 3
    }
}
