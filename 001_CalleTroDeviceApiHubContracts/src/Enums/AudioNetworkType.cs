/*
 * Audio network kinds; None (zero) differs from Unknown (one) here.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum AudioNetworkType
{
    None    = 0,
    Unknown = 1,
    Dante   = 2,
}
