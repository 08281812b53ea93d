/*
 * Reads a mobile-terminal firmware update from JSON and passes its "state" and "lastStatus"
 * strings to the MobileTerminalFirmwareUpdate constructor. Writing uses the connector's shared
 * settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class MtFirmwareUpdateConverter : JsonConverter<MobileTerminalFirmwareUpdate>
{
    public override MobileTerminalFirmwareUpdate Read(ref Utf8JsonReader reader, Type typeToConvert,
        JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // Either argument is null when its field is missing or not a string, and the constructor
        // receives that null as is.
        return new MobileTerminalFirmwareUpdate(root.TryGetPropertyString("state"), root.TryGetPropertyString("lastStatus"));
    }

    public override void Write(Utf8JsonWriter writer, MobileTerminalFirmwareUpdate value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
