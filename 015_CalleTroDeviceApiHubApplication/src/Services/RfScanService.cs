/*
 * Turns raw frequency scan live data into a result. The antenna port letter becomes a numeric
 * channel id, and occupancy is computed by the calculator service. The per-frequency levels are
 * copied only when the scan state is valid. Two local timestamps bracket the work.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;

namespace CalleTro.DeviceApiHub.Application.Services;

public class RfScanService : IRfScanService
{
    private readonly IRfScanCalculatorService _rfScanCalculatorService;

    public RfScanService(IRfScanCalculatorService service)
    {
        _rfScanCalculatorService = service;
    }

    public FrequencyScanLiveDataResult MapProperties(FrequencyScanLiveData frequencyScanRawLiveData)
    {
        // Initializer members are assigned in written order, so TimestampReceived is taken before
        // occupancy is calculated. The gap to TimestampProcessed therefore covers both the
        // calculation and the copy loop.
        var frequencyScanLiveDataResult = new FrequencyScanLiveDataResult()
        {
            BaseStationId = frequencyScanRawLiveData.BaseStationId,
            ChannelId = GetAntennaPortId(frequencyScanRawLiveData.AntennaPortId),
            StartFrequencyInHz = frequencyScanRawLiveData.StartFrequencyInHz,
            StepSizeFrequencyInHz = frequencyScanRawLiveData.StepSizeFrequencyInHz,
            TimestampReceived = DateTime.Now,
            // used default bandwidth for calculation since we don't have any information about bw mode from response
            Occupancy = _rfScanCalculatorService.CalculateOccupancy(frequencyScanRawLiveData, mode: BandwidthMode.mode2),
            ProcessedRfScanData = new List<ProcessedRfScanDataDto>(),
            State = frequencyScanRawLiveData.State
        };

        // This is an exact, case-sensitive match. For any other state the list stays empty, while
        // occupancy and the remaining fields are still filled.
        if (frequencyScanLiveDataResult.State == "Valid")
        {
            foreach (var frequency in frequencyScanRawLiveData.Data)
            {
                var processedRfScanData = new ProcessedRfScanDataDto(frequency.Frequency, frequency.Level, frequency.PeakLevel);
                frequencyScanLiveDataResult.ProcessedRfScanData.Add(processedRfScanData);
            }
        }

        frequencyScanLiveDataResult.TimestampProcessed = DateTime.Now;

        return frequencyScanLiveDataResult;
    }

    private static int GetAntennaPortId(string id)
    {
        // Maps "a" through "d" onto 0 through 3; for example, "c" gives 2. Any other value,
        // including upper-case letters, throws NotSupportedException out of MapProperties.
        return id switch
        {
            "a" => 0,
            "b" => 1,
            "c" => 2,
            "d" => 3,
            _ => throw new NotSupportedException($"Antenna port ID: {id} is not supported")
        };
    }
}
