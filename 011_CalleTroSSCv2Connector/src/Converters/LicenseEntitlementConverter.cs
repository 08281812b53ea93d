/*
 * Reads a license entitlement's "state" string from JSON into LicenseEntitlementDto; the state is
 * null when missing or not a string.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class LicenseEntitlementConverter : JsonConverter<LicenseEntitlementDto>
{
    public override LicenseEntitlementDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);

        return new LicenseEntitlementDto { State = doc.RootElement.TryGetPropertyString("state") };
    }

    /// <summary>
    /// Unlike the other converters here, Write serializes with the options it was given rather than
    /// the connector's shared settings.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, LicenseEntitlementDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, options);
}
