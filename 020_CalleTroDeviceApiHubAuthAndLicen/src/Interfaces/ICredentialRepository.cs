/*
 * Internal data-access contract for stored credentials: list them all, find one by id or device
 * serial, insert one, and delete one by id.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Repository.Entities;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

internal interface ICredentialRepository
{
    Task<List<CredentialEntity>> GetCredentials();
    Task<CredentialEntity> GetCredentialById(int id);
    Task<CredentialEntity> GetCredentialByDeviceSerial(string serial);
    Task<CredentialEntity> AddCredential(CredentialEntity credential);
    /// <summary>
    /// In the repository shown, the result is the deleted id, or -1.
    /// </summary>
    Task<int> DeleteCredential(int id);
}
