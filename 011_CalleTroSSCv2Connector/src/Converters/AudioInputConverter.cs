/*
 * Reads an audio input JSON object into an AudioInputDto, mapping inputId to Index, iemAudiolinkId
 * to IemAudioLink, and copying name and source. Write serializes with the connector's shared
 * settings instead of the passed options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class AudioInputConverter : JsonConverter<AudioInputDto>
{
    public override AudioInputDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;

        var audioInput = new AudioInputDto
        {
            Index = root.TryGetPropertyIntOrDefault("inputId"),
            Name = root.TryGetPropertyString("name"),
            IemAudioLink = root.TryGetPropertyIntOrDefault("iemAudiolinkId", -1),
            Source = root.TryGetPropertyString("source")
        };

        return audioInput;
    }

    public override void Write(Utf8JsonWriter writer, AudioInputDto value, JsonSerializerOptions options)
    {
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
    }
}
