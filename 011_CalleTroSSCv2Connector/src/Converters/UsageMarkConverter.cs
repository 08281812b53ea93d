/*
 * Reads a usage mark, a timer value and the usedBy string, into a UsageMarkDto; writing uses the
 * shared write options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class UsageMarkConverter : JsonConverter<UsageMarkDto>
{
    /// <summary>
    /// This is the fallback handed to the timer lookup below, the only integer lookup in these
    /// converters that is given one.
    /// </summary>
    private const int DefaultValueTimer = 300;

    public override UsageMarkDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // usedBy, read next, has no fallback.
        int timer = root.TryGetPropertyIntOrDefault("timer", DefaultValueTimer);
        var usedBy = root.TryGetPropertyString("usedBy");

        return new UsageMarkDto { Timer = timer, UsedBy = usedBy };
    }

    public override void Write(Utf8JsonWriter writer, UsageMarkDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
