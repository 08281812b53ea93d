/*
 * Identity of a device: its product name and serial number.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class DeviceIdentity
{
    public string? Product { get; set; }
    public string? Serial { get; set; }
}
