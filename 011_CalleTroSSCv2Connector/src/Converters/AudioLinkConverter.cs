/*
 * Reads an audio link JSON object into an AudioLinkDto: audiolinkId becomes Index, modeId is
 * converted to an AudioLinkMode value and rfChannelId becomes RfChannel. Write ignores the passed
 * options and uses the connector's shared serializer settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using static CalleTro.DeviceApiHub.Contracts.Models.SSCv2AudioLinkMode;

namespace CalleTro.SSCv2Connector.Converters;

public class AudioLinkConverter : JsonConverter<AudioLinkDto>
{
    public override AudioLinkDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;

        var audioLink = new AudioLinkDto
        {
            Index = root.TryGetPropertyIntOrDefault("audiolinkId"),
            Mode = root.TryGetPropertyEnum<AudioLinkMode>("modeId"),
            RfChannel = root.TryGetPropertyIntOrDefault("rfChannelId")
        };

        return audioLink;
    }

    public override void Write(Utf8JsonWriter writer, AudioLinkDto value, JsonSerializerOptions options)
    {
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
    }
}
