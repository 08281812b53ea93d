/*
 * Channel binding values; NullChannel is -1, so zero means RfChannel0, not unbound.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum AntennaPortBindingType
{
    NullChannel   = -1,
    RfChannel0    =  0,
    RfChannel1    =  1,
    ScanChannel   =  2,
}
