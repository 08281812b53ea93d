/*
 * Reads the number of pending actions and whether seamless configuration is supported into a
 * PendingActionDto; writing uses the shared write options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class PendingActionConverter : JsonConverter<PendingActionDto>
{
    public override PendingActionDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        var numPendingActions = root.TryGetPropertyIntOrDefault("numPendingActions");
        // This lookup passes true as the fallback argument, while every other boolean lookup in
        // these converters passes none.
        var seamlessConfigurationSupported = root.TryGetPropertyBooleanOrDefault("seamlessConfigurationSupported", true);

        return new PendingActionDto {
            NumPendingActions = numPendingActions, SeamlessConfigurationSupported = seamlessConfigurationSupported
        };
    }

    public override void Write(Utf8JsonWriter writer, PendingActionDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
