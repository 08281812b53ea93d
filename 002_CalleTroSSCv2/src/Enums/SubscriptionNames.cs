/*
 * Collects device API resource paths as compile-time string constants in one static class, giving
 * each endpoint a single name. Because they are const, their values are copied into any assembly
 * that references them, so changing a path here means recompiling those callers too.
 */
namespace CalleTro.SSCv2.Enums
{
    public static class SubscriptionNames
    {
        /// <summary>
        /// Each value is a path starting with /api and has no host part, so the device address has
        /// to be supplied separately when a request or subscription is built.
        /// </summary>
        public const string AudioLevels = "/api/audio/levels";
        /// <summary>
        /// Paired and pairable mobile terminals both sit under /api/mts but end differently:
        /// paired/all here, pairable further down.
        /// </summary>
        public const string MobileTerminals = "/api/mts/paired/all";
        public const string AudioLinks = "/api/audio/links";
        public const string AudioInputs = "/api/audio/inputs";
        public const string DevicePairing = "/api/mts/pairing";
        public const string AudioOutputs = "/api/audio/outputs";
        public const string PairableMobileTerminals = "/api/mts/pairable";
        /// <summary>
        /// Device firmware update state and mobile terminal firmware update state are separate
        /// paths; the terminal one sits under /api/mts.
        /// </summary>
        public const string FirmwareUpdate = "/api/firmware/update/state";
        public const string MtFirmwareUpdateState = "/api/mts/firmware/update/state";
        public const string DeviceIdentification = "/api/device/identification";
        public const string NetworkAdapter = "/api/interfaces/network/Control";
        public const string DeviceSite = "/api/device/site";
        public const string RfChannels = "/api/rf/channels";
        public const string RfRestrictions = "/api/rf/restrictions";
        public const string AntennaPort = "/api/rf/antennas";
        /// <summary>
        /// The four audio interfaces (madi1, madi2, wordclock, audionetwork) each have a status
        /// path and a matching clock/input/status path, declared as adjacent pairs.
        /// </summary>
        public const string AudioInterfaceMadi1 = "/api/audio/interface/madi1/status"; 
        public const string AudioInterfaceMadi1Clock = "/api/audio/interface/madi1/clock/input/status"; 
        public const string AudioInterfaceMadi2 = "/api/audio/interface/madi2/status"; 
        public const string AudioInterfaceMadi2Clock = "/api/audio/interface/madi2/clock/input/status"; 
        public const string AudioInterfaceWordClock = "/api/audio/interface/wordclock/status"; 
        public const string AudioInterfaceWordClockClock = "/api/audio/interface/wordclock/clock/input/status"; 
        public const string AudioInterfaceNetwork = "/api/audio/interface/audionetwork/status"; 
        public const string AudioInterfaceNetworkClock = "/api/audio/interface/audionetwork/clock/input/status"; 
        /// <summary>
        /// Scan paths follow /api/rf/scan/{letter}/0/ for letters a to d, each pairing a results
        /// path with a config path; the 0 segment is the same in all eight.
        /// </summary>
        public const string FrequencyScanA = "/api/rf/scan/a/0/results";
        public const string FrequencyScanConfigA = "/api/rf/scan/a/0/config";
        public const string FrequencyScanB = "/api/rf/scan/b/0/results";
        public const string FrequencyScanConfigB = "/api/rf/scan/b/0/config";
        public const string FrequencyScanC = "/api/rf/scan/c/0/results";
        public const string FrequencyScanConfigC = "/api/rf/scan/c/0/config";
        public const string FrequencyScanD = "/api/rf/scan/d/0/results";
        public const string FrequencyScanConfigD = "/api/rf/scan/d/0/config";
        /// <summary>
        /// The three fan paths differ only in the FAN_n segment, numbered 1 to 3.
        /// </summary>
        public const string Fan1ErrorState = "/api/health/fan/FAN_1/errorstate";
        public const string Fan2ErrorState = "/api/health/fan/FAN_2/errorstate";
        public const string Fan3ErrorState = "/api/health/fan/FAN_3/errorstate";
        public const string TemperatureState = "/api/health/tempstateoverall";
        public const string PowerSupplyState = "/api/health/psu";
        public const string PendingActionsState = "/api/audio/pendingactions";
        public const string LicenseEntitlement = "/api/device/entitlement";
        public const string OverallDeviceState = "/api/device/state";
        public const string UsageMark = "/api/ssc/usagemark";
    }
}
