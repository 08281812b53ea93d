/*
 * Carries a licence activation code, starting as an empty string rather than null.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class LicenseActivationDto
{
    public string Code { get; set; } = string.Empty;
}
