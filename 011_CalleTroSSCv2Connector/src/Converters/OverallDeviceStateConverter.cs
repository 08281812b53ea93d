/*
 * Reads the overall device state, a DeviceState name plus a list of warning strings, into an
 * OverallDeviceState.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.SSCv2Connector.Converters;

public class OverallDeviceStateConverter : JsonConverter<OverallDeviceState>
{
    public override OverallDeviceState Read(ref Utf8JsonReader reader, Type typeToConvert,
        JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;
        // The fallback is the name of the DeviceState value zero, which Enum.Parse below accepts.
        var stateString = root.TryGetPropertyStringOrDefault("state", default(DeviceState).ToString());

        // warnings must be present and must be an array. Null entries become null and OfType drops
        // them, so ["a", null] yields ["a"].
        string[] warnings = root.GetProperty("warnings").EnumerateArray().Select(x => x.GetString())
            .OfType<string>().ToArray();

        // Enum.Parse is case-sensitive and throws ArgumentException for an unknown state name.
        return new OverallDeviceState(Enum.Parse<DeviceState>(stateString), warnings);
    }

    public override void Write(Utf8JsonWriter writer, OverallDeviceState value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
