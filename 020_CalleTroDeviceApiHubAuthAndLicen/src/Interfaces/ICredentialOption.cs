/*
 * Supplies the credential database connection string and the location of the device temp-data
 * file.
 */
namespace CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

public interface ICredentialOption
{
    string GetConnectionString();
    string GetLocationDeviceTempData();
}
