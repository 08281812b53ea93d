/*
 * Reads a mobile terminal mostly by plain deserialization with web defaults, then fills the two
 * fields whose device names differ from the DTO's. Writing uses the connector's shared settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class MobileTerminalConverter : JsonConverter<MobileTerminalDto>
{
    /// <summary>
    /// The device's field names are the camel-case property names, enums are sent by name.
    /// </summary>
    private static readonly JsonSerializerOptions _options = new(JsonSerializerDefaults.Web)
    {
        Converters = { new JsonStringEnumConverter() }
    };

    public override MobileTerminalDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // A JSON null root gives a new empty DTO rather than null. The two assignments that follow
        // always run, so when rfChannelId or micLowCutHz is absent or not an int, RfChannel or
        // MicLowCut ends up null whatever this pass set.
        var mobileTerminal = root.Deserialize<MobileTerminalDto>(_options) ?? new MobileTerminalDto();
        // These two fields are named differently by the device.
        mobileTerminal.RfChannel = root.TryGetPropertyInt("rfChannelId");
        mobileTerminal.MicLowCut = root.TryGetPropertyInt("micLowCutHz");

        return mobileTerminal;
    }

    public override void Write(Utf8JsonWriter writer, MobileTerminalDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
