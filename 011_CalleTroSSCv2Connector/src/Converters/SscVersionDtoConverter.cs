/*
 * Reads the protocol and schema version strings reported by the device into an SscVersionDto;
 * writing uses the shared write options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class SscVersionDtoConverter : JsonConverter<SscVersionDto>
{
    public override SscVersionDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // All three strings are read with the same helper and no fallback, and SchemaDetailed is
        // kept separate from Schema. Nothing here parses or compares versions.
        var protocol = root.TryGetPropertyString("protocol");
        var schema = root.TryGetPropertyString("schema");
        var schemaDetailed = root.TryGetPropertyString("schemaDetailed");

        return new SscVersionDto { Protocol = protocol, Schema = schema, SchemaDetailed = schemaDetailed };
    }

    public override void Write(Utf8JsonWriter writer, SscVersionDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
