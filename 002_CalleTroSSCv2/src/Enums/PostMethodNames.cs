// ReSharper disable InconsistentNaming
namespace CalleTro.SSCv2.Enums;

/// <summary>
/// String keys for post calls; AudioLink and MobileTerminal share their values with the Get, Put
/// and Delete classes.
/// </summary>
public static class PostMethodNames
{
    public const string AudioLink = "AudioLinks";
    public const string MobileTerminal = "MobileTerminals";
    public const string MobileTerminalFirmwareUpdate = "MobileTerminalsFirmwareUpdate";
    public const string LicenseActivation = "LicenseActivation";
    public const string FirmwareUpdate = "FirmwareUpdate";
}
