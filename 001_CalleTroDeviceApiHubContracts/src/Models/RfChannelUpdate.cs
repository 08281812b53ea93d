/*
 * Builds the JSON body for an RF channel update from raw API inputs. Each optional input is
 * checked through its domain type and stored in wire form, and JsonIgnore WhenWritingNull leaves
 * the null ones out of the output. The channel id is always sent. Frequency is converted from MHz
 * to kHz, bandwidth and startup state are parsed from enum names, and the mute flag also produces
 * a text RF state.
 */
using System.Text.Json.Serialization;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Exceptions;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

/// <summary>
/// Collection of data for updating rf channel properties.
/// </summary>
public class RfChannelUpdate
{
    [JsonPropertyName("rfChannelId")]
    public int RfChannelId { get; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonPropertyName("txPower")]
    public int? TxPower { get; }

    /// <summary>
    /// Radio frequency in kHz
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonPropertyName("frequency")]
    public int? FrequencyInkHz { get; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonPropertyName("bandwidthMode")]
    public int? BandwidthMode { get; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonPropertyName("rfMute")]
    public bool? RfMute { get; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonPropertyName("rfState")]
    public string? RfState { get; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonPropertyName("rfStateOnStartup")]
    public string? RfStateOnStartup { get; }

    public RfChannelUpdate(
        int rfChannelId,
        int? txPower = null,
        int? frequencyInMHz = null,
        string? bandwidthMode = null,
        bool? rfMute = null,
        string? rfStateOnStartup = null)
    {
        // This runs first, so a channel id other than 0 or 1 throws before any other input is
        // looked at.
        var rfChannelIdentifier = new RfChannelIdentifier(rfChannelId);
        RfChannelId = rfChannelIdentifier.RfChannelId;
        if (txPower.HasValue)
        {
            // TxPower is built only to run its checks, and its Value is what gets stored.
            var tp = new TxPower(txPower.Value);
            TxPower = tp.Value;
        }

        if (frequencyInMHz != null)
        {
            // MHz becomes kHz: for example, 474 becomes 474000.
            FrequencyInkHz = frequencyInMHz * 1000;
        }

        if (bandwidthMode != null)
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric strings. A parsed
            // value then passes through BandwidthModeV2, whose ValueInt is what gets sent.
            if (!Enum.TryParse(bandwidthMode, out BandwidthMode bandwidthModeEnumVal))
            {
                throw new InvalidBandwidthModeException();
            }

            var bwModeV2 = new BandwidthModeV2(bandwidthModeEnumVal);
            BandwidthMode = bwModeV2.ValueInt;
        }

        RfMute = rfMute;
        // true maps to "RfMuted" and false to "RfActive". Null leaves both RfMute and RfState out
        // of the JSON.
        RfState = RfMute switch { true => "RfMuted", false => "RfActive", _ => null };
        // An empty string is skipped, but a whitespace-only string reaches TryParse, fails and
        // throws.
        if (!string.IsNullOrEmpty(rfStateOnStartup))
        {
            if (!Enum.TryParse(rfStateOnStartup, out RfStateOnStartUp rfStateOnStartupEnum)
                || !Enum.IsDefined(typeof(RfStateOnStartUp), rfStateOnStartupEnum))
            {
                throw new InvalidRfStartUpStateException();
            }

            // Storing the enum's ToString sends its name rather than the raw input, so a numeric
            // string that matches a defined member goes out as that member's name.
            RfStateOnStartup = rfStateOnStartupEnum.ToString();
        }
    }
}

public class InvalidRfStartUpStateException()
    : BusinessException("api_error_rf_channel_state_on_start_up_is_not_valid", "Invalid value for RfStateOnStartup.");
