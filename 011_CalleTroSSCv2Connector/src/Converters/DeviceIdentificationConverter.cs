/*
 * Reads a device-identification JSON object into DeviceIdentification and keeps only its "visual"
 * flag, which is false when missing or not a boolean. Write ignores the options passed in and
 * serializes with the connector's shared settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class DeviceIdentificationConverter : JsonConverter<DeviceIdentification>
{
    public override DeviceIdentification Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);

        return new DeviceIdentification(doc.RootElement.TryGetPropertyBooleanOrDefault("visual"));
    }

    public override void Write(Utf8JsonWriter writer, DeviceIdentification value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
