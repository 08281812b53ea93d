/*
 * Reads an RF scan configuration of refLevel, sweepTime and rbw into an RfScanConfigDto; writing
 * uses the shared write options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class RfScanConfigConverter : JsonConverter<RfScanConfigDto>
{
    public override RfScanConfigDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // A JSON null value yields null rather than an object.
        if(root.ValueKind == JsonValueKind.Null)
        {
            return null;
        }

        // All three properties are required: GetProperty throws when one is absent, and GetInt32
        // throws when the value is not a number that fits in an int.
        int refLevel = root.GetProperty("refLevel").GetInt32();
        int sweepTime = root.GetProperty("sweepTime").GetInt32();
        // An rbw of JSON null becomes an empty string.
        string rbw = root.GetProperty("rbw").GetString() ?? string.Empty;

        return new RfScanConfigDto { RefLevel = refLevel, SweepTime = sweepTime, Rbw = rbw };
    }

    public override void Write(Utf8JsonWriter writer, RfScanConfigDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
