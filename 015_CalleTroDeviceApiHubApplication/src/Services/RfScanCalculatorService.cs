/*
 * Converts a raw RF scan into one occupancy entry per integer frequency bin. Each scan level is
 * turned into linear power, and these powers are summed over a window of plus or minus half the
 * bandwidth around each bin. The sum is converted back to log and then scaled to a 0–100
 * percentage between a floor and a ceiling, both raised according to how many samples fall in the
 * window. Bins whose window holds no samples produce all-zero entries.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;

namespace CalleTro.DeviceApiHub.Application.Services;

public class RfScanCalculatorService : IRfScanCalculatorService
{
    /// <summary>
    /// Floor and ceiling of the percentage scale for a single sample, in the same log units as the
    /// scan levels.
    /// </summary>
    private readonly int _minPossibleOccupancyValue = -120;
    private readonly int _maxPossibleOccupancyValue = -20;

    /// <summary>
    /// Raw frequencies are divided by this value, and bin frequencies are multiplied by 1000 again
    /// when they are output.
    /// </summary>
    private readonly double _hertzMultiplier = 1000;

    public List<Occupancy> CalculateOccupancy(FrequencyScanLiveData rfScanRaw, BandwidthMode mode)
    {
        // A null scan, or any state other than exactly "Valid", returns an empty list.
        if (rfScanRaw?.State != "Valid")
        {
            return new List<Occupancy>();
        }

        var bandwidthModeHalf = CalculateBandwidthModeHalf(mode);

        var orderedScanData = rfScanRaw.Data.OrderBy(x => x.Frequency);

        // Frequencies are divided by 1000 and rounded to two decimals, so 470123 becomes 470.12.
        var data = orderedScanData.Select(scan => new
        {
            Frequency = Math.Round(scan.Frequency / _hertzMultiplier, 2),
            FrequencyInt = Math.Round(scan.Frequency / _hertzMultiplier, 0, MidpointRounding.ToNegativeInfinity),
            RmsData = scan.Level,
            RmsLinearData = Math.Pow(10, scan.Level / 10d)
        }).ToList();

        data = data.OrderBy(x => x.Frequency).ToList();

        // Linear power is 10^(level/10), so -70 gives 1e-7.
        var rms = data.ConvertAll(d => Math.Pow(10, d.RmsData / 10));

        // The cast truncates, so samples from 470.5 to 475.2 give a start of 470 and a stop of
        // 475.
        var startFreq = (int)data.Min(x => x.Frequency);
        var stopFreq = (int)data.Max(x => x.Frequency);

        // Range(start, count) yields start through stop - 1, one bin per integer: 470 to 474 in
        // the example above.
        var arrayFreqs = Enumerable.Range(startFreq, stopFreq - startFreq).ToArray();

        var occupancyLinear = new double[arrayFreqs.Length];
        double[] occupancyMin = new double[arrayFreqs.Length];
        double[] numberOfRmsCalculated = new double[arrayFreqs.Length];
        // The log lists get one entry per iteration, including empty bins, so index i stays
        // aligned with arrayFreqs.
        List<double> occupancyInLog = new(occupancyLinear.Length);
        List<double> occupancyMinInLog = new(occupancyLinear.Length);

        var allOccupancies = new List<Occupancy>();

        for (var i = 0; i < arrayFreqs.Length; i++)
        {
            var currentFreq = arrayFreqs[i];
            var currentFreqMax = currentFreq + bandwidthModeHalf;
            var currentFreqMin = currentFreq - bandwidthModeHalf;
            var occupancyFrequency = currentFreq * 1000;

            // Each window includes both ends and overlaps its neighbours, so one sample can count
            // in several bins. With a half width of 4, bin 470 takes the samples from 466 to 474.
            var rmsLinearValueCalculated = rms.Where((_, j) => data[j].Frequency >= currentFreqMin && data[j].Frequency <= currentFreqMax).ToList();

            if (rmsLinearValueCalculated.Count == 0)
            {
                occupancyInLog.Add(0);
                occupancyMinInLog.Add(0);

                // For an empty window, only the frequency is set and every value is zero.
                var zeroOccupancy = new Occupancy(occupancyFrequency, 0, 0, 0, 0, 0);
                allOccupancies.Add(zeroOccupancy);

                continue;
            }

            occupancyLinear[i] = rmsLinearValueCalculated.Sum();
            occupancyMin[i] = rmsLinearValueCalculated.Min();
            numberOfRmsCalculated[i] = rmsLinearValueCalculated.Count;

            // Powers are summed in linear form and then converted back: ten samples at -70 sum to
            // 1e-6, which is -60.
            occupancyInLog.Add(10 * Math.Log10(occupancyLinear[i]));
            occupancyMinInLog.Add(10 * Math.Log10(occupancyMin[i]));

            // The sample count raises both bounds by 10·log10(count), so a sum of many samples is
            // compared against a matching range. The minimum represents a single sample, so its
            // count is 1.
            var summedAverageOccupancyValues =
                CalculateOccupancyPercentage(occupancyInLog[i], numberOfRmsCalculated[i]);
            var summedMinOccupancyValues = CalculateOccupancyPercentage(occupancyMinInLog[i], 1);

            var occupancy = new Occupancy(occupancyFrequency, summedAverageOccupancyValues, summedMinOccupancyValues,
                occupancyInLog[i], occupancyMinInLog[i], numberOfRmsCalculated[i]);

            allOccupancies.Add(occupancy);
        }

        return allOccupancies;
    }

    public double GetSummedValue(double valueInLog, double count)
    {
        // This equals valueInLog + 10·log10(count); for -120 with 10 samples it gives -110.
        return 10 * Math.Log10(Math.Pow(10, valueInLog / 10) * count);
    }

    /// <summary>
    /// The value is clamped to the bounds and then placed linearly between them. With a count of 1
    /// the bounds are -120 and -20, so -70 gives 50. With a count of 10 they are -110 and -10, so
    /// the -60 from the ten samples above also gives 50. Results are whole numbers from 0 to 100.
    /// </summary>
    public double CalculateOccupancyPercentage(double occupancyValue, double valuesCount)
    {
        var minPossibleValue =
            GetSummedValue(_minPossibleOccupancyValue,
                valuesCount); // -120 is the lowest possible value for the scan. -92 was the lowest possible with older firmware versions (v2.0 and older)
        var maxPossibleValue =
            GetSummedValue(_maxPossibleOccupancyValue,
                valuesCount); //-20 is the highest possible value for the scan. -35 was the highest possible with older firmware versions (v2.0 and older)
        var scale = maxPossibleValue - minPossibleValue;

        if (occupancyValue < minPossibleValue)
        {
            occupancyValue = minPossibleValue;
        }

        if (occupancyValue > maxPossibleValue)
        {
            occupancyValue = maxPossibleValue;
        }

        return Math.Round((occupancyValue - minPossibleValue) / scale * 100);
    }

    public int CalculateBandwidthModeHalf(BandwidthMode mode)
    {
        if (mode == BandwidthMode.Auto) //Auto mode is not used, the device should do the scan automatically and the Auto mode will not appear in the response
        {
            mode = BandwidthMode.Mhz8;
        }
        
        // Integer division drops any remainder: an underlying value of 8 gives 4, and a value of 5
        // gives 2.
        return (int)mode / 2;
    }
}
