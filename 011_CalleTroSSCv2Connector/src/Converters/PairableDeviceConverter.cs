/*
 * Reads a device offered for pairing into a PairableDeviceDto. The JSON property names differ from
 * the DTO's, so the mapping is spelled out here, and writing goes through the shared write
 * options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class PairableDeviceConverter : JsonConverter<PairableDeviceDto>
{
    public override PairableDeviceDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        // The JSON mtUid feeds Uid and rfChannelId feeds ChannelIndex; both go through the helper
        // with no fallback argument.
        var uid = root.TryGetPropertyIntOrDefault("mtUid");
        var channelId = root.TryGetPropertyIntOrDefault("rfChannelId");
        var identify = root.TryGetPropertyBooleanOrDefault("identify");
        var pairingPinCode = root.TryGetPropertyString("pairingPinCode");

        return new PairableDeviceDto {
            Uid = uid, ChannelIndex = channelId, Type = root.TryGetPropertyString("type"),
            Name = root.TryGetPropertyString("name"), Identify = identify, PairingPinCode = pairingPinCode
        };
    }

    public override void Write(Utf8JsonWriter writer, PairableDeviceDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
