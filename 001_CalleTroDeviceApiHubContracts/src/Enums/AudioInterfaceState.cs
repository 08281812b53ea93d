/*
 * Audio interface lock states, fixed as integers zero to six.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum AudioInterfaceState
{
    NoToggle   = 0,
    TooFast    = 1,
    Mismatch   = 2,
    Unlocked   = 3,
    Locked     = 4,
    LoopThrough= 5,
    Unavailable= 6,
}
