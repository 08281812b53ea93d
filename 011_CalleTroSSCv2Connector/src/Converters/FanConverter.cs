/*
 * Reads a fan's state from JSON into Fan and turns the "state" string into a FanState. Writing
 * uses the connector's shared settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class FanConverter : JsonConverter<Fan>
{
    public override Fan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        var state = doc.RootElement.TryGetPropertyString("state");

        // A missing state gives null. A string that names no FanState member, even ignoring case,
        // gives FanState's default value rather than null.
        return new Fan { State = state is null ? null : JsonConverterExtensions.ConvertToEnum<FanState>(state) };
    }

    public override void Write(Utf8JsonWriter writer, Fan value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
