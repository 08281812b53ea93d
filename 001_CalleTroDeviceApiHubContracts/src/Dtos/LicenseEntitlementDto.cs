/*
 * Licence entitlement of a device; State is the device's text, e.g. its activated state.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class LicenseEntitlementDto
{
    public string? State { get; set; }
}
