/*
 * Builds the request body for updating a mobile terminal. Both constructors fix the terminal id
 * and the type string, and the second one also validates an optional name and converts an optional
 * mic line selection into its enum name, throwing business exceptions on bad input. Every other
 * setting is a settable property that the caller fills after construction. Null settings mean the
 * caller gave no value for them.
 */
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using CalleTro.BuildingBlocks.Contracts.Exceptions;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

/// <summary>
/// Collection of data for updating iem mobile terminal
/// </summary>
public partial class MobileTerminalUpdate
{
    [JsonPropertyName("mtUid")]
    public int? Uid { get; }

    [JsonPropertyName("type")]
    public string? Type { get; }

    [JsonPropertyName("rfChannelId")]
    public int? RfChannel { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; }

    [JsonPropertyName("micAudiolinkId")]
    public int? MicAudioLink { get; set; }

    [JsonPropertyName("iemAudiolinkId")]
    public int? IemAudioLink { get; set; }

    [JsonPropertyName("identify")]
    public bool? Identify { get; set; }

    [JsonPropertyName("headphoneVolume")]
    public double? HeadphoneVolume { get; set; }

    [JsonPropertyName("headphoneBalance")]
    public int? HeadphoneBalance { get; set; }

    [JsonPropertyName("micPreampGain")]
    public int? MicPreampGain { get; set; }

    [JsonPropertyName("micLowCutHz")]
    public int? MicLowCut { get; set; }

    /// <summary>
    /// Microphone input source
    /// </summary>
    [JsonPropertyName("micLineSelection")]
    public string? MicLineSelection { get; }

    [JsonPropertyName("micTestToneEnabled")]
    public bool? MicTestToneEnabled { get; set; }

    [JsonPropertyName("micTestToneLevel")]
    public int? MicTestToneLevel { get; set; }

    [JsonPropertyName("cableEmulation")]
    public string? CableEmulation { get; set; }

    /// <summary>
    /// The name must match in full: from 0 to 16 characters taken from space, ASCII letters, digits
    /// and # * + , . - / ; &lt; = &gt; |. For example, "Stage Left 1" passes, while a name with an
    /// accented letter, or one of 17 characters, fails.
    /// </summary>
    [GeneratedRegex("^[ a-zA-Z0-9#*+,.\\-\\/;<=>|]{0,16}$", RegexOptions.CultureInvariant)]
    private static partial Regex MatchIfValidName();

    [JsonPropertyName("sleep")]
    public bool? Sleep { get; set; }

    [JsonPropertyName("ledBrightness")]
    public string? LedBrightness { get; set; }

    [JsonPropertyName("headphoneVolumeMax")]
    public double? HeadphoneVolumeMax { get; set; }

    [JsonPropertyName("headphoneVolumeMin")]
    public double? HeadphoneVolumeMin { get; set; }

    /// <summary>
    /// Name and MicLineSelection have no setters, so an object built here keeps them null for good.
    /// </summary>
    public MobileTerminalUpdate(int mtUid)
    {
        Uid = mtUid;
        Type = "SEK";
    }

    public MobileTerminalUpdate(int mtUid, string? name, MicLineSelection? micLineSelection)
    {
        if (micLineSelection.HasValue)
        {
            // Enum.GetName returns null for a value that is not a defined member, such as an
            // integer cast to the enum, and that null becomes InvalidAudioChannelSourceException.
            MicLineSelection = Enum.GetName(micLineSelection.Value) ??
                               throw new InvalidAudioChannelSourceException();
        }

        // A null name skips validation and leaves Name null, while an empty string matches the
        // {0,16} pattern and is stored.
        if (name != null)
        {
            if (!MatchIfValidName().IsMatch(name))
            {
                throw new InvalidMobileTerminalNameException();
            }

            Name = name;
        }

        Uid = mtUid;
        Type = "SEK";
    }

    /// <summary>
    /// This overwrites whatever Sleep and LedBrightness already hold, so call it before setting
    /// caller-specific values for them.
    /// </summary>
    public void SetDefaultValues()
    {
        Sleep = false;
        LedBrightness = "Standard";
    }
}

public class InvalidMobileTerminalNameException() : BusinessException(
    "api_error_mobile_terminal_name_invalid_pattern", "Mobile terminal name does not fit pattern");
