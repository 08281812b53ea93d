/*
 * Device operating states, fixed as integer values zero through six, Initializing first.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum DeviceState
{
    Initializing    = 0,
    Normal          = 1,
    FactoryReset    = 2,
    Standby         = 3,
    Cooldown        = 4,
    Warmup          = 5,
    CriticalFailure = 6,
}
