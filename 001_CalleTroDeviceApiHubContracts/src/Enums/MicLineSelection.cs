/*
 * Mic or line input choices, with None as zero and Auto one.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum MicLineSelection
{
    None = 0,
    Auto = 1,
    Mic  = 2,
    Line = 3,
}
