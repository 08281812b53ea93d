/*
 * One network adapter of a device with its IPv4 settings.
 */
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class NetworkAdapterDto
{
    public string? Name { get; set; }
    public IpV4? Ipv4 { get; set; }
}
