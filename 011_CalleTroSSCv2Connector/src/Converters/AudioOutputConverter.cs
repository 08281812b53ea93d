/*
 * Reads an AudioOutputDto from device JSON by parsing one JsonDocument. It maps outputId to Index
 * and micAudiolinkId to MicAudioLink, which defaults to -1 when absent. Each command mode the JSON
 * holds as a string is wrapped in a CommandModeType.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class AudioOutputConverter : JsonConverter<AudioOutputDto>
{
    public override AudioOutputDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Only the converter's own arguments are checked; the reader is parsed as a single JSON
        // value whatever its content.
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        var audioOutput = new AudioOutputDto
        {
            Index = root.TryGetPropertyIntOrDefault("outputId"),
            MicAudioLink = root.TryGetPropertyIntOrDefault("micAudiolinkId", -1)
        };

        // A missing command mode keeps the default On.
        if (root.TryGetPropertyString("commandModeAudioNetwork") is { } audioNetwork)
        {
            // Each present string is wrapped as given; the three command-mode properties are read
            // independently.
            audioOutput.CommandModeAudioNetwork = new CommandModeType(audioNetwork);
        }

        if (root.TryGetPropertyString("commandModeMadi1") is { } madi1)
        {
            audioOutput.CommandModeMadi1 = new CommandModeType(madi1);
        }

        if (root.TryGetPropertyString("commandModeMadi2") is { } madi2)
        {
            audioOutput.CommandModeMadi2 = new CommandModeType(madi2);
        }

        return audioOutput;
    }

    /// <summary>
    /// Ignores the options passed in and serializes with the connector's default serializer
    /// settings instead.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, AudioOutputDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
