/*
 * String constants, each equal to its member name; constants are copied into callers at compile
 * time, so changing a value requires rebuilding those callers.
 */
namespace CalleTro.NotificationHub.Core.Enums;

public static class NotificationType
{
    public const string SoftwareUpdate = "SoftwareUpdate";
    public const string LowBattery = "LowBattery";
    public const string ExportFailed = "ExportFailed";
    public const string DeviceConnectionLost = "DeviceConnectionLost";
    public const string DeviceReconnected = "DeviceReconnected";
    public const string ProductionRestored = "ProductionRestored";
    public const string ProductionRestorationFailed = "ProductionRestorationFailed";
}
