namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum CommandMode
{
    On   = 0,
    Off  = 1,
    Mute = 2,
    Talk = 3,
    // Names the base station services use for the same modes.
    OFF    = Off,
    Active = On,
}
