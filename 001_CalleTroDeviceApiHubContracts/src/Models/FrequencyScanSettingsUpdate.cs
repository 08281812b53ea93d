/*
 * Frequency scan settings sent to one antenna port; the resolution bandwidth goes as its text.
 */
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Mappers;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class FrequencyScanSettingsUpdate(BandwidthResolution bandwidthResolution, int? sweepTime, int? refLevel)
{
    [JsonPropertyName("rbw")]
    public string Rbw { get; } = bandwidthResolution.GetStringValue();

    [JsonPropertyName("sweepTime")]
    public int? SweepTime { get; } = sweepTime;

    [JsonPropertyName("refLevel")]
    public int? RefLevel { get; } = refLevel;
}
