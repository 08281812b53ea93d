/*
 * Usage mark of a device: who uses it and for how many seconds the mark holds.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class UsageMarkDto
{
    public int Timer { get; set; }
    public string? UsedBy { get; set; }
}
