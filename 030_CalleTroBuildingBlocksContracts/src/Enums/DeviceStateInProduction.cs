namespace CalleTro.BuildingBlocks.Contracts.Enums;

/// <summary>
/// State of a device within a production. A device that runs in a production is Online (also named
/// Running by callers); one whose connection is lost is Offline (also named NotResponding).
/// </summary>
public enum DeviceStateInProduction
{
    Unknown = 0,
    Offline,
    NotResponding = Offline,
    Online,
    Running = Online,
    BasicConfigured,
    Syncing,
    SyncFailed,
    Error,
    NotConnected,
    WrongWorkingPlace
}
