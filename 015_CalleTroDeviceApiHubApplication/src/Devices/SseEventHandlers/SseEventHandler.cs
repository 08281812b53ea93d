/*
 * Provides the base for typed event handlers: it checks the message payload, deserializes it into
 * TData, and passes it to the subclass's Handle. The result tells the caller whether handling
 * succeeded.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;

using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.SSCv2Connector;
using CalleTro.SSCv2Connector.Events;

using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;

public abstract class SseEventHandler<TData> : ISseEventHandler
{
    protected readonly ILogger _logger;

    protected SseEventHandler(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Subclasses can override this to deserialize with other options.
    /// </summary>
    protected virtual JsonSerializerOptions JsonDeserializerOptions => Connector.DefaultJsonSettings.JsonDeserializerSettings();

    public async Task<bool> Handle(MessageReceivedEventArgs sseMessage)
    {
        // A null message, event or payload returns false without calling the subclass.
        if (sseMessage?.Event?.RawData is null)
        {
            _logger.LogError("{Source}: RawData is null", GetType().Name);
            return false;
        }

        try
        {
            // A JSON null payload deserializes to null for reference types and is still passed on,
            // so subclasses must handle a null value.
            var data = JsonSerializer.Deserialize<TData>(sseMessage.Event.RawData, JsonDeserializerOptions);

            await Handle(sseMessage, data);
            return true;
        }
        catch (Exception exception)
        {
            // Any deserialization or handler exception is logged and turned into false, so it is
            // not rethrown to the caller.
            _logger.LogError(exception, "Error handling SSE message");
            return false;
        }
    }

    protected abstract Task Handle(MessageReceivedEventArgs sseMessage, TData data);
}
