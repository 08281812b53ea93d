/*
 * Reads the frequency-scan settings (reference level, sweep time and rbw) from JSON into
 * FrequencyScanConfig. Writing uses the connector's shared serializer settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class FrequencyScanConfigConverter : JsonConverter<FrequencyScanConfig>
{
    public override FrequencyScanConfig Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // Unlike the other converters here, a missing or wrongly typed field gives a default
        // instead of null: 0 for the two numbers and an empty string for rbw. For example,
        // "sweepTime": "5" gives 0.
        return new FrequencyScanConfig
        {
            RefLevel = root.TryGetPropertyIntOrDefault("refLevel"),
            SweepTime = root.TryGetPropertyIntOrDefault("sweepTime"),
            Rbw = root.TryGetPropertyStringOrDefault("rbw")
        };
    }

    public override void Write(Utf8JsonWriter writer, FrequencyScanConfig value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
