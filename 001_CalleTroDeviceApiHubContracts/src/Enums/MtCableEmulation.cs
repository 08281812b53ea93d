/*
 * Cable emulation levels from Off (zero) to Long (three).
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum MtCableEmulation
{
    Off   = 0,
    Short = 1,
    Mid   = 2,
    Long  = 3,
}
