/*
 * Request body carrying a device IP address, which is empty rather than null when unset.
 */
namespace CalleTro.BuildingBlocks.Contracts.Requests;

public class DeviceAddRequest
{
    public string IpAddress { get; set; } = string.Empty;
}
