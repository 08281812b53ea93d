namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum PowerSupplyState
{
    None        = 0,
    Connected   = 1,
    Unconnected = 2,
    Disconnected= 3,
    // Names the handlers and the converter use for the same states.
    Running        = Connected,
    PsuNotConnected= Unconnected,
    NoInformation  = None,
    Off            = None,
}
