/*
 * States of both power supplies as text.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class PowerSupplyDto
{
    public string? Psu1 { get; set; }
    public string? Psu2 { get; set; }
}
