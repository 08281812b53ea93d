/*
 * Internal contract for storing and reading device passwords by serial, and for keeping in-memory
 * credentials per IP address. Its methods set the credential to a control user or an initial user,
 * reset it, and move it to a device's new IP.
 */
namespace CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

internal interface ICredentialService
{
    internal Task<bool> SavePasswordInDb(string serial, string password);
    internal Task<string> GetPasswordFromDb(string serial);
    internal Task<bool> GetCredentialAndUpdateMemory(string ipAddress, string serial);
    internal bool RefreshCredentialMemoryControlUser(string ipAddress, string password);
    internal bool RefreshCredentialMemoryInitialUser(string ipAddress);
    internal bool ResetCredentialMemory(string ipAddress);
    internal bool SyncPasswordHolder(string oldIpAddress, string ipAddress);
}
