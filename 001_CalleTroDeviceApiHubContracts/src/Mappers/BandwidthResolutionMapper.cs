/*
 * Extension method that turns a bandwidth resolution into its display string through a static
 * lookup.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.Contracts.Mappers;

public static class BandwidthResolutionMapper
{
    private static readonly Dictionary<BandwidthResolution, string> _mappedValues = new ()
    {
        { BandwidthResolution._40kHz, "40kHz" },
        { BandwidthResolution._200kHz, "200kHz" }
    };
    public static string GetStringValue(this BandwidthResolution bandwidthResolution)
    {
        if (!_mappedValues.TryGetValue(bandwidthResolution, out var stringResult))
        {
            // A resolution without an entry gives an empty string instead of throwing, so callers
            // must read an empty result as unmapped.
            return string.Empty;
        }
        
        return stringResult;
    }
}
