/*
 * Holds the two option sets the connector's converters use, one for writing and one for reading
 * device JSON. Writing uses web defaults. Reading uses default options with the custom converters
 * registered, so each listed type is read through its own Read method.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.SSCv2Connector.Converters;

namespace CalleTro.SSCv2Connector.Connector;

public static class DefaultJsonSettings
{
    /// <summary>
    /// Web defaults give camelCase property names, and null properties are left out when writing.
    /// Each converter's Write uses this shared instance, which registers none of the converters
    /// below.
    /// </summary>
    public static readonly JsonSerializerOptions JsonSerializerSettings = new(JsonSerializerDefaults.Web)
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    /// <summary>
    /// Each call builds a new options instance with new converter objects, so metadata cached by
    /// one instance is not reused by the next. Property matching is case-sensitive here; the
    /// converters look up their camelCase names themselves.
    /// </summary>
    public static JsonSerializerOptions JsonDeserializerSettings() => new() {
        Converters = {
            new NetworkAdapterUpdateConverter(),
            new NetworkAdapterConverter(),
            new MobileTerminalConverter(),
            new AudioOutputConverter(),
            new AudioInputConverter(),
            new AudioLinkConverter(),
            new PairingEnableConverter(),
            new PairableDeviceConverter(),
            new DeviceIdentificationConverter(),
            new MtFirmwareUpdateConverter(),
            new DeviceSiteConverter(),
            new RfChannelConverter(),
            new AntennaPortConverter(),
            new DeviceIdentityConverter(),
            new FirmwareUpdateInfoConverter(),
            new UsageMarkConverter(),
            new LicenseEntitlementConverter(),
            new FanConverter(),
            new TemperatureConverter(),
            new PowerSupplyConverter(),
            new RfRestrictionsConverter(),
            new PendingActionConverter(),
            new FrequencyScanConfigConverter(),
            new SscVersionDtoConverter(),
            new OverallDeviceStateConverter(),
            new RfScanConfigConverter()
        }
    };
}
