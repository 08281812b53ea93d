/*
 * Carries a device's name, location and position as strings, each null until set.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class DeviceSiteDto
{
    public string DeviceName { get; set; }
    public string Location { get; set; }
    public string Position { get; set; }
}
