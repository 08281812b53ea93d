/*
 * Frequency scan results of one antenna port as the device sends them; BaseStationId and
 * AntennaPortId are set from the event's source.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public class FrequencyScanLiveData
{
    [JsonIgnore]
    public int BaseStationId { get; set; }

    [JsonIgnore]
    public string AntennaPortId { get; set; } = string.Empty;

    [JsonPropertyName("state")]
    public string? State { get; set; }

    [JsonPropertyName("startFrequencyInHz")]
    public long StartFrequencyInHz { get; set; }

    [JsonPropertyName("stepSizeFrequencyInHz")]
    public long StepSizeFrequencyInHz { get; set; }

    [JsonPropertyName("data")]
    public List<ProcessedRfScanDataDto> Data { get; set; } = [];
}
