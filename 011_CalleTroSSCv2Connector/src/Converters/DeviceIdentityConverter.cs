/*
 * Builds a DeviceIdentity from the device's JSON object by reading "product" and "serial" as
 * strings. Writing uses the connector's shared serializer settings, not the options passed in.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class DeviceIdentityConverter : JsonConverter<DeviceIdentity>
{
    public override DeviceIdentity Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // Each field is null when it is missing, JSON null or not a string; for example, a numeric
        // serial 1234 gives null.
        return new DeviceIdentity { Product = root.TryGetPropertyString("product"), Serial = root.TryGetPropertyString("serial") };
    }

    public override void Write(Utf8JsonWriter writer, DeviceIdentity value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
