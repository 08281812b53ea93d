namespace CalleTro.DeviceApiHub.Contracts.Enums;

public enum CommandMode
{
    On   = 0,
    Off  = 1,
    Mute = 2,
    Talk = 3,
}
