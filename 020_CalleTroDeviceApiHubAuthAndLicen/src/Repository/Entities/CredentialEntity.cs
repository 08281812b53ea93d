/*
 * Stored credential record holding a LiteDB id, a device serial, a password string and a creation
 * time.
 */
namespace CalleTro.DeviceApiHub.AuthAndLicensing.Repository.Entities;

internal class CredentialEntity
{
    public int Id { get; set; }

    public string Serial { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    public DateTime Created { get; set; }
}
