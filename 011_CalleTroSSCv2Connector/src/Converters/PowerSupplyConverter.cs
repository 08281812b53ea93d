/*
 * Reads the state of two power supply units, each given as text, into a PowerSupply model of
 * nullable PowerSupplyState values.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class PowerSupplyConverter : JsonConverter<PowerSupply>
{
    public override PowerSupply Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        return new PowerSupply
        {
            Psu1 = EnumTryParse(root.TryGetPropertyString("psu1")),
            Psu2 = EnumTryParse(root.TryGetPropertyString("psu2"))
        };
    }

    public override void Write(Utf8JsonWriter writer, PowerSupply value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);

    /// <summary>
    /// Null or empty text yields null, which keeps a unit with no reported state distinct from one
    /// that maps to PsuNotConnected.
    /// </summary>
    private static PowerSupplyState? EnumTryParse(string value)
    {
        if(string.IsNullOrEmpty(value))
        {
            return null;
        }

        // Matching ignores case, and any text that names no member falls back to PsuNotConnected
        // instead of throwing.
        return Enum.TryParse(value, true, out PowerSupplyState newValue)
            ? newValue : PowerSupplyState.PsuNotConnected;
    }
}
