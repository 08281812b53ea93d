/*
 * Fan states with fixed integers; None is zero, Ok is one.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum FanState
{
    None    = 0,
    Ok      = 1,
    Error_1 = 2,
    Error_2 = 3,
    Broken  = 4,
    Error   = 5,
}
