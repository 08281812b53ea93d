/*
 * Reads a device's site (name, location and position) from JSON into DeviceSiteDto. It writes the
 * DTO back with the connector's shared serializer settings rather than the options passed in.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class DeviceSiteConverter : JsonConverter<DeviceSiteDto>
{
    public override DeviceSiteDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // The device's camel-case names map one to one onto the properties, and any missing or
        // non-string field leaves its property null.
        return new DeviceSiteDto
        {
            DeviceName = root.TryGetPropertyString("deviceName"),
            Location = root.TryGetPropertyString("location"),
            Position = root.TryGetPropertyString("position")
        };
    }

    public override void Write(Utf8JsonWriter writer, DeviceSiteDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
