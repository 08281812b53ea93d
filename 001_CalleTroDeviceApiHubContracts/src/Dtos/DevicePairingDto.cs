/*
 * Mutable contract carrying one flag that says whether pairing is enabled.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class DevicePairingDto
{
    public bool PairingEnabled { get; set; }
}
