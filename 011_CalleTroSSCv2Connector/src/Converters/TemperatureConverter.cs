/*
 * Reads a temperature report, whose value property holds a state name, into a Temperature model
 * with a nullable TemperatureState.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class TemperatureConverter : JsonConverter<Temperature>
{
    public override Temperature Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // The state comes from the property named value; no numeric temperature is read.
        return new Temperature { State = EnumTryParse(root.TryGetPropertyString("value")) };
    }

    public override void Write(Utf8JsonWriter writer, Temperature value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);

    /// <summary>
    /// Null or empty text yields null. Matching ignores case, and text that names no member becomes
    /// TooLow rather than throwing, so an unknown state reads as too low.
    /// </summary>
    private static TemperatureState? EnumTryParse(string value)
    {
        if(string.IsNullOrEmpty(value))
        {
            return null;
        }

        return Enum.TryParse(value, true, out TemperatureState newValue)
            ? newValue : TemperatureState.TooLow;
    }
}
