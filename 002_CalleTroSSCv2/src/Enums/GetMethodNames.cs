// ReSharper disable InconsistentNaming
namespace CalleTro.SSCv2.Enums;

/// <summary>
/// String keys for read calls. Apart from GetDevice, the values drop the Get prefix. Several values
/// equal constants in the Put, Post and Delete classes, so a value alone does not show which class
/// or verb it came from.
/// </summary>
public static class GetMethodNames
{
    public const string GetDevice = "GetDevice";
    public const string GetAudioLink = "AudioLinks";
    public const string GetAudioInputs = "AudioInputs";
    public const string GetAudioOutputs = "AudioOutputs";
    public const string DevicePairing = "DevicePairing";
    public const string MobileTerminal = "MobileTerminals";
    public const string PairableMobileTerminals = "PairableMobileTerminals";
    /// <summary>
    /// Differs from PutMethodNames.NetworkAdapter, whose value is "NetworkAdapterUpdate".
    /// </summary>
    public const string NetworkAdapter = "NetworkAdapters";
    public const string DeviceIdentification = "DeviceIdentification";
    public const string DeviceSite = "DeviceSite";
    public const string DeviceState = "DeviceState";
    /// <summary>
    /// PostMethodNames uses the separate key "FirmwareUpdate", so reading and posting firmware data
    /// go through different strings.
    /// </summary>
    public const string FirmwareInfo = "FirmwareInfo";
    public const string RfChannels = "RfChannels";
    public const string AntennaPort = "AntennaPorts";
    public const string Identity = "Identity";
    public const string UsageMark = "UsageMark";
    public const string LicenseEntitlement = "LicenseEntitlement";
    public const string RfRestrictions = "RfRestrictions";
    public const string AudioInterfaceMadi1Status = "AudioInterfaceMadi1Status";
    public const string AudioInterfaceMadi2Status = "AudioInterfaceMadi2Status";
    public const string AudioInterfaceWordClockStatus = "AudioInterfaceWordClockStatus";
    public const string SscVersion = "SscVersion";
    public const string FrequencyScanSettings = "FrequencyScanSettings";
}
