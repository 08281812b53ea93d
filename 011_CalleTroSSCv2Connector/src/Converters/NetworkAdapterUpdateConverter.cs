/*
 * Reads a network adapter update from device JSON into a NetworkAdapterUpdateDto, copying the IPv4
 * address fields only when the method is Fixed. Writing hands the value to the serializer with the
 * shared write options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.SSCv2Connector.Converters;

public class NetworkAdapterUpdateConverter : JsonConverter<NetworkAdapterUpdateDto>
{
    public override NetworkAdapterUpdateDto Read(ref Utf8JsonReader reader, Type typeToConvert,
        JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        bool autoDiscovery = root.TryGetPropertyBooleanOrDefault("autoDiscovery");

        // GetProperty throws KeyNotFoundException when ipv4 or its method is absent, so both are
        // required.
        JsonElement ipv4Element = root.GetProperty("ipv4");
        var ipv4 = new Ipv4UpdateDto { Method = ipv4Element.GetProperty("method").GetString() };

        // This is an ordinal, case-sensitive compare: a method of "fixed" or any other value
        // leaves Address, NetMask and Gateway unset, even if the JSON carries them.
        if (ipv4.Method == "Fixed")
        {
            ipv4.Address = ipv4Element.TryGetPropertyString("address");
            ipv4.NetMask = ipv4Element.TryGetPropertyString("netmask");
            ipv4.Gateway = ipv4Element.TryGetPropertyString("gateway");
        }

        return new NetworkAdapterUpdateDto(autoDiscovery, ipv4);
    }

    public override void Write(Utf8JsonWriter writer, NetworkAdapterUpdateDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
