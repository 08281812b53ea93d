/*
 * Reads a device's firmware-update status from JSON into FirmwareInfo. The state goes to the
 * constructor, and the versions, progress and last status are set as properties. Writing uses the
 * connector's shared settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class FirmwareUpdateInfoConverter : JsonConverter<FirmwareInfo>
{
    public override FirmwareInfo Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // Progress is set only for a JSON number that fits an int, so 42 gives 42 while 42.5 or
        // the string "42" gives null.
        return new FirmwareInfo(root.TryGetPropertyString("state"))
        {
            DeviceVersion = root.TryGetPropertyString("deviceVersion"),
            DanteVersion = root.TryGetPropertyString("danteVersion"),
            Progress = root.TryGetPropertyInt("progress"),
            LastStatus = root.TryGetPropertyString("lastStatus"),
            LastStatusDetailed = root.TryGetPropertyString("lastStatusDetailed")
        };
    }

    public override void Write(Utf8JsonWriter writer, FirmwareInfo value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
