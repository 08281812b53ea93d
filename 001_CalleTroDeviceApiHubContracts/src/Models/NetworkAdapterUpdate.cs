/*
 * Builds a network adapter update in which the IPv4 block exists only when a method is given. A
 * method of "Fixed" must come with an address, or InvalidIpAddressParameterException is thrown.
 */
using System.Text.Json.Serialization;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class NetworkAdapterUpdate
{
    [JsonPropertyName("autoDiscovery")]
    public bool? AutoDiscovery { get; }

    [JsonPropertyName("ipv4")]
    public IpV4? IpV4 { get; }

    public NetworkAdapterUpdate(bool? autoDiscovery, string? method, string? address)
    {
        AutoDiscovery = autoDiscovery;
        // A null or whitespace method leaves IpV4 null, so only AutoDiscovery carries a value.
        if (!string.IsNullOrWhiteSpace(method))
        {
            IpV4 = new IpV4 { Method = method };
            // The comparison is case-sensitive, so "fixed" is stored as the method without any
            // address check.
            if (method == "Fixed")
            {
                if (string.IsNullOrWhiteSpace(address))
                {
                    throw new InvalidIpAddressParameterException();
                }

                // For any other method the address argument is ignored. NetMask and Gateway are
                // never set by this constructor.
                IpV4.Address = address;
            }
        }
    }
}

public class IpV4
{
    [JsonPropertyName("method")]
    public string? Method { get; set; }

    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("netmask")]
    public string? NetMask { get; set; }

    [JsonPropertyName("gateway")]
    public string? Gateway { get; set; }
}

public class InvalidIpAddressParameterException() : BusinessException("api_error_ip_address_invalid_pattern",
    "IP address is missing or is not valid");
