/*
 * Writes a debug entry tagged [DPC] with the caller's message, thread id and thread name, and
 * passes dto.ToString() as the Dto value. Nothing is formatted when Debug is off.
 */
using CalleTro.DeviceApiHub.Contracts.Dpc;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace CalleTro.DeviceApiHub.Application.Extensions;

internal static class DpcLoggerExtensions
{
    private const string Tag = "[DPC]";

    public static void LogDPCDebug(this ILogger logger, string message, DpcBaseStationDto dto)
    {
        if (!logger.IsEnabled(LogLevel.Debug))
        {
            return;
        }

        var threadId = Environment.CurrentManagedThreadId;
        var threadName = Thread.CurrentThread.Name;
        // The message becomes part of the template, so braces in it act as placeholders. The
        // doubled braces yield the literal {Dto} placeholder.
        var formattedMessage = $"{Tag};{message};{threadId};{threadName};{{Dto}}";

        logger.LogDebug(formattedMessage, dto.ToString());
    }
}
