/*
 * Pairs a BandwidthMode with its integer kilohertz value. Either form can be the input, and the
 * other form is derived from it. As a record, two instances with the same pair compare equal.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public record BandwidthModeV2
{
    public const int SixMHz = 6000;
    public const int EightMHz = 8000;
    public const int TenMHz = 10000;

    public BandwidthModeV2(int valueInt)
    {
        // Only the three constants are accepted. For example, 8000 gives Bw8MHz, while 7000 throws
        // InvalidBandwidthModeException.
        switch (valueInt)
        {
            case SixMHz:
                Value = BandwidthMode.Bw6Mhz;
                break;
            case EightMHz:
                Value = BandwidthMode.Bw8MHz;
                break;
            case TenMHz:
                Value = BandwidthMode.Bw10Mhz;
                break;
            default:
                throw new InvalidBandwidthModeException();
        }

        ValueInt = valueInt;
    }

    public BandwidthModeV2(BandwidthMode bandwidthMode)
    {
        // Reverse mapping: a BandwidthMode outside the three known members throws.
        var valueInt = bandwidthMode switch
        {
            BandwidthMode.Bw8MHz => EightMHz,
            BandwidthMode.Bw6Mhz => SixMHz,
            BandwidthMode.Bw10Mhz => TenMHz,
            _ => throw new InvalidBandwidthModeException()
        };

        ValueInt = valueInt;
        Value = bandwidthMode;
    }

    public BandwidthMode Value
    {
        get;
    }

    public int ValueInt
    {
        get;
    }
}
