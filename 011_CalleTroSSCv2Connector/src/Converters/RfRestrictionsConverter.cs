/*
 * Reads RF restrictions by first letting the serializer fill an RfRestrictionsDto from the whole
 * object. It then reads the allowedFreq array separately and appends its entries to the result.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class
    RfRestrictionsConverter : JsonConverter<RfRestrictionsDto>
{
    public override RfRestrictionsDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;
        // A fresh case-insensitive options object with no custom converters is built on each call,
        // so nested types get default handling. A JSON null root deserializes to null and is
        // replaced by an empty DTO.
        JsonSerializerOptions? jsonSerializerOptions = new() { PropertyNameCaseInsensitive = true };
        RfRestrictionsDto? result =
            JsonSerializer.Deserialize<RfRestrictionsDto>(root, jsonSerializerOptions) ?? new RfRestrictionsDto();

        if(root.TryGetProperty("allowedFreq", out JsonElement allowedFreqElement))
        {
            var allowedFreqs = JsonSerializer.Deserialize<List<AllowedFrequency>>(allowedFreqElement,
                jsonSerializerOptions);
            if(allowedFreqs is not null && allowedFreqs.Count > 0)
            {
                // AddRange requires AllowedFreq to be non-null on the result; an empty or null
                // array adds nothing.
                result.AllowedFreq.AddRange(allowedFreqs);
            }
        }

        return result;
    }

    public override void Write(Utf8JsonWriter writer, RfRestrictionsDto value, JsonSerializerOptions options)
        => JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
