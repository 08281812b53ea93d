/*
 * Writes a debug entry tagged [Sscv2Hub] with thread id and name, and passes the message object
 * serialized to JSON as the Dto value. Serialization is skipped when Debug is off.
 */
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace CalleTro.DeviceApiHub.Application.Extensions;

internal static class Sscv2HubLoggerExtensions
{
    private const string Tag = "[Sscv2Hub]";

    public static void LogSscv2HubDebug(this ILogger logger, string message, object sscv2hubMessage)
    {
        if (!logger.IsEnabled(LogLevel.Debug))
        {
            return;
        }

        var dto = JsonSerializer.Serialize(sscv2hubMessage);

        var threadId = Environment.CurrentManagedThreadId;
        var threadName = Thread.CurrentThread.Name;
        // The tag is followed by a space, not a semicolon as in the DPC helper. Braces in message
        // would act as template placeholders.
        var formattedMessage = $"{Tag} {message};{threadId};{threadName};{{Dto}}";

        logger.LogDebug(formattedMessage, dto); // log the serialized string, not the sscv2hubMessage object
    }
}
