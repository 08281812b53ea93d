namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum PowerSupplyState
{
    None        = 0,
    Connected   = 1,
    Unconnected = 2,
    Disconnected= 3,
}
