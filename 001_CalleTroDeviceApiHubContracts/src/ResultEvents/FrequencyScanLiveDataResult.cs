/*
 * Processed frequency scan of one antenna port as the UI receives it.
 */
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public class FrequencyScanLiveDataResult
{
    public int BaseStationId { get; set; }
    public int ChannelId { get; set; }
    public string? State { get; set; }
    public long StartFrequencyInHz { get; set; }
    public long StepSizeFrequencyInHz { get; set; }
    public DateTime TimestampReceived { get; set; }
    public DateTime TimestampProcessed { get; set; }
    public List<Occupancy> Occupancy { get; set; } = [];
    public List<ProcessedRfScanDataDto> ProcessedRfScanData { get; set; } = [];
}

/// <summary>
/// One point of a frequency scan: the level and the peak level measured at a frequency.
/// </summary>
public record ProcessedRfScanDataDto(
    [property: JsonPropertyName("frequency")] long Frequency,
    [property: JsonPropertyName("level")] double Level,
    [property: JsonPropertyName("peakLevel")] double PeakLevel);
