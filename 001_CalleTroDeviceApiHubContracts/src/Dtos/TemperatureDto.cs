/*
 * Temperature state as text.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class TemperatureDto
{
    public string? State { get; set; }
}
