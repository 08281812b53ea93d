// ReSharper disable InconsistentNaming
namespace CalleTro.SSCv2.Enums;

/// <summary>
/// String keys for update calls. Most values mirror GetMethodNames, but DeviceClaim, the
/// AudioInterface entries and the two Clear keys have no matching read key.
/// </summary>
public static class PutMethodNames
{
    public const string AudioLink = "AudioLinks";
    public const string AudioInput = "AudioInputs";
    public const string AudioOutput = "AudioOutputs";
    public const string MobileTerminal = "MobileTerminals";
    public const string DevicePairing = "DevicePairing";
    public const string DeviceIdentification = "DeviceIdentification";
    /// <summary>
    /// Its value differs both from its own name and from GetMethodNames.NetworkAdapter, which is
    /// "NetworkAdapters".
    /// </summary>
    public const string NetworkAdapter = "NetworkAdapterUpdate";
    public const string DeviceSite = "DeviceSite";
    public const string RfChannel = "RfChannels";
    public const string AntennaPort = "AntennaPorts";
    public const string FrequencyScanSettings = "FrequencyScanSettings";
    public const string DeviceClaim = "DeviceClaim";
    public const string AudioInterfaceMadi1 = "AudioInterfaceMadi1";
    public const string AudioInterfaceMadi2 = "AudioInterfaceMadi2";
    public const string AudioInterfaceWordClock = "AudioInterfaceWordClock";
    public const string UsageMark = "UsageMark";
    public const string ClearFirmwareState = "ClearFirmwareState";
    public const string ClearMtFirmwareState = "ClearMtFirmwareState"; 
}
