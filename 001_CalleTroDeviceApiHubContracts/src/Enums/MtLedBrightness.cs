/*
 * LED brightness levels rising from Off (zero) to Bright (three).
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum MtLedBrightness
{
    Off      = 0,
    Dim      = 1,
    Standard = 2,
    Bright   = 3,
}
