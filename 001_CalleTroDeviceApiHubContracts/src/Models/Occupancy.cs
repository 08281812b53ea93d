/*
 * Holds the occupancy figures for one frequency, all set once through the constructor.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models;

/// <summary>
/// Calculated Occupancy value
/// </summary>
public class Occupancy
{
    public double Frequency { get; }

    public double Value { get; }

    public double ValueMin { get; }

    public double RmsData { get; }

    public double RmsDataMin { get; }

    public double ValuesCount { get; }

    public double SumMinVal { get; }

    public double SumMaxVal { get; }

    public Occupancy(double frequency, double value, double valueMin, double originalValue, double originalValueMin,
        double valuesCount)
    {
        Frequency = frequency;
        Value = value;
        ValueMin = valueMin;
        // The originalValue and originalValueMin arguments are stored as RmsData and RmsDataMin,
        // so callers must pass them in this positional order.
        RmsData = originalValue;
        RmsDataMin = originalValueMin;
        ValuesCount = valuesCount;
    }
}
