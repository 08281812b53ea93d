/*
 * Reads one RF channel's settings into an RfChannel. The numeric fields are nullable, the mute
 * flag is settled from two properties, and the frequency is scaled down by a thousand.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class RfChannelConverter : JsonConverter<RfChannel>
{
    public override RfChannel Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        int rfChannelId = root.TryGetPropertyIntOrDefault("rfChannelId");
        int? txPower = root.TryGetPropertyInt("txPower");
        int? frequency = root.TryGetPropertyInt("frequency");
        int? bandwidthMode = root.TryGetPropertyInt("bandwidthMode");

        var rfMuted = root.TryGetPropertyBooleanOrDefault("rfMute");
        var rfState = root.TryGetPropertyString("rfState");
        // rfState takes precedence over rfMute: null keeps rfMute, RfActive gives false, and
        // RfMuted or any other text gives true. For example, rfMute true with rfState RfActive
        // ends as false.
        rfMuted = rfState switch {
            null => rfMuted, "RfActive" => false, "RfMuted" => true, _ => true
        };
        var rfStateOnStartUp = ParseRfStateOnStartUp(root.TryGetPropertyString("rfStateOnStartup"));

        // Integer division truncates, so a frequency of 518250 becomes 518 and 999 becomes 0.
        return new RfChannel(rfChannelId, txPower, frequency is null ? null : frequency/1000,
            bandwidthMode, rfMuted, rfStateOnStartUp);
    }

    private static RfStateOnStartUp? ParseRfStateOnStartUp(string rfStateOnStartUp)
    {
        if(string.IsNullOrEmpty(rfStateOnStartUp))
        {
            return null;
        }

        // Unlike the power and temperature parsers, this match is case-sensitive. An unrecognized
        // name becomes Manual, and null or empty text gives null above.
        return Enum.TryParse(rfStateOnStartUp, out RfStateOnStartUp value) ? value : RfStateOnStartUp.Manual;
    }

    public override void Write(Utf8JsonWriter writer, RfChannel value, JsonSerializerOptions options)
        => JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
