/*
 * Version of the device's control protocol and of its schema.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class SscVersionDto
{
    public string? Protocol { get; set; }
    public string? Schema { get; set; }
    public string? SchemaDetailed { get; set; }
}
