/*
 * Prefixes message templates with an "[SSCv2];" tag and passes them, with their arguments, to the
 * standard ILogger methods; e.g. "Closing subscription channel" is logged as "[SSCv2];Closing
 * subscription channel".
 */
using Microsoft.Extensions.Logging;

namespace CalleTro.SSCv2.Extensions;

internal static class SSCv2LoggerExtensions
{
    private const string SSCv2Tag = "[SSCv2]";

    public static void LogSSCv2Debug(this ILogger logger, string message, params object[] args)
    {
        // Only the debug variant checks the level first, which skips the concatenation when debug
        // logging is off.
        if (!logger.IsEnabled(LogLevel.Debug))
        {
            return;
        }

        message = $"{SSCv2Tag};" + message;
        logger.LogDebug(message, args);
    }
    public static void LogSSCv2Error(this ILogger logger, string message, params object[] args)
    {
        message = $"{SSCv2Tag};" + message;
        logger.LogError(message, args);
    }
    public static void LogSSCv2Information(this ILogger logger, string message, params object[] args)
    {
        message = $"{SSCv2Tag};" + message;
        logger.LogInformation(message, args);
    }
}
