/*
 * Two bandwidth resolution options, stored as zero and one.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum BandwidthResolution
{
    _40kHz  = 0,
    _200kHz = 1,
}
