/*
 * Validates the fields of a request to change one audio input and holds them under the JSON names
 * the device API uses. Each optional argument is checked and stored only when given, so a property
 * the caller left out stays null. The input index is always checked. Any bad value throws a
 * business exception before the object exists.
 */
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public sealed partial class AudioInputUpdate
{
    public AudioInputUpdate(int? audioLinkIndex, AudioChannelSource? source, string? name, int audioInputIndex)
    {
        if (source.HasValue)
        {
            var sourceName = Enum.GetName(source.Value);
            // GetName returns null for a number that is not a defined AudioChannelSource member,
            // and None is rejected outright.
            if (sourceName == null || source == AudioChannelSource.None)
            {
                throw new InvalidAudioChannelSourceException();
            }

            // The serialized source is the lower-cased member name.
            Source = sourceName.ToLower();
        }

        if (audioLinkIndex.HasValue)
        {
            // AudioLinkIdentifier throws for anything outside -1 to 255.
            var audioLinkId = new AudioLinkIdentifier(audioLinkIndex.Value);
            IemAudiolinkId = audioLinkId.AudioLinkId;
        }

        if (name != null)
        {
            if (!Pattern().IsMatch(name))
            {
                throw new InvalidAudioChannelNameException();
            }

            Name = name;
        }

        var audioChannelId = new AudioChannelIdentifier(audioInputIndex);
        InputId = audioChannelId.Index;
    }

    [JsonPropertyName("inputId")]
    public int InputId
    {
        get;
    }

    [JsonPropertyName("iemAudiolinkId")]
    public int? IemAudiolinkId
    {
        get;
    }

    [JsonPropertyName("source")]
    public string? Source
    {
        get;
    }

    [JsonPropertyName("name")]
    public string? Name
    {
        get;
    }

    /// <summary>
    /// Allows 0 to 30 letters, digits, hyphens, underscores or spaces, with none of the last three
    /// at the start or end. For example, "Mic 1" passes, "Mic 1 " fails, and "" passes.
    /// </summary>
    [System.Text.RegularExpressions.GeneratedRegex("^(?!-|_| |(.+)(-|_| )$)[-_ A-Za-z0-9]{0,30}$")]
    private static partial System.Text.RegularExpressions.Regex Pattern();
}
