namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum AntennaPortState
{
    None        = 0,
    Unconnected = 1,
    Initialized = 2,
    Connected   = 3,
    Error       = 4,
    Updating    = 5,
    Warning     = 6,
    // Names the handlers use for the same states.
    NotConnected       = Unconnected,
    Unknown            = None,
    WaitingForDataSync = Updating,
}
