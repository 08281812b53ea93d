/*
 * Reads pairing-mode status, an enable flag and a progress number, into a PairingEnable record
 * through its constructor; writing uses the shared write options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class PairingEnableConverter : JsonConverter<PairingEnable>
{
    public override PairingEnable Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // Neither lookup passes a fallback, unlike the pending-action and usage-mark converters,
        // which supply true and 300.
        var enable = root.TryGetPropertyBooleanOrDefault("enable");
        var progress = root.TryGetPropertyIntOrDefault("progress");

        return new PairingEnable(enable, progress);
    }

    public override void Write(Utf8JsonWriter writer, PairingEnable value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
