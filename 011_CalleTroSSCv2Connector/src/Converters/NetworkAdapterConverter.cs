/*
 * Reads a network adapter from JSON into NetworkAdapterDto. It takes the name and, when "ipv4" is
 * present, the method, address, netmask and gateway strings as an IpV4. Writing uses the
 * connector's shared settings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.SSCv2Connector.Converters;

public class NetworkAdapterConverter : JsonConverter<NetworkAdapterDto>
{
    public override NetworkAdapterDto Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        ArgumentNullException.ThrowIfNull(typeToConvert);
        ArgumentNullException.ThrowIfNull(options);

        using JsonDocument doc = JsonDocument.ParseValue(ref reader);
        JsonElement root = doc.RootElement;

        var networkAdapter = new NetworkAdapterDto { Name = root.TryGetPropertyString("name") };
        // Without ipv4, the property keeps the DTO's own default. When present, ipv4 must be an
        // object, because JsonElement.TryGetProperty throws InvalidOperationException for any
        // other kind, including JSON null.
        if (root.TryGetProperty("ipv4", out var ipv4Element))
        {
            networkAdapter.Ipv4 = new IpV4
            {
                Method = ipv4Element.TryGetPropertyString("method"),
                Address = ipv4Element.TryGetPropertyString("address"),
                NetMask = ipv4Element.TryGetPropertyString("netmask"),
                Gateway = ipv4Element.TryGetPropertyString("gateway")
            };
        }

        return networkAdapter;
    }

    public override void Write(Utf8JsonWriter writer, NetworkAdapterDto value, JsonSerializerOptions options) =>
        JsonSerializer.Serialize(writer, value, Connector.DefaultJsonSettings.JsonSerializerSettings);
}
