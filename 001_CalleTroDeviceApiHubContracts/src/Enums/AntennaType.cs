/*
 * Antenna kinds as fixed integers, with zero reserved for Unknown.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum AntennaType
{
    Unknown     = 0,
    Prototype1  = 1,
    Uhf         = 2,
    OneG4       = 3,
}
