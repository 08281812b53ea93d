/*
 * One antenna port binding: its id, an optional bound value and a mismatch flag.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class AntennaPortBindingDto
{
    public int Id { get; set; }
    public int? Binding { get; set; }
    public bool Mismatch { get; set; }
}
