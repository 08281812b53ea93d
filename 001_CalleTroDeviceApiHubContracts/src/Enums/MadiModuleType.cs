/*
 * Module kinds; None and Unknown hold distinct values zero and one.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum MadiModuleType
{
    None             = 0,
    Unknown          = 1,
    Coax             = 2,
    OpticalMultimode = 3,
}
