/*
 * Startup RF behaviours; TxOff is an alias sharing RfMuted's value one.
 */
namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum RfStateOnStartUp
{
    RfActive    = 0,
    RfMuted     = 1,
    RfLastState = 2,
    Manual      = 3,
    TxOff       = RfMuted,
}
