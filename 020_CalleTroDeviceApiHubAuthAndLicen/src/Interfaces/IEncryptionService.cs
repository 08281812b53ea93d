/*
 * Internal contract that converts a password to its encrypted string form and back.
 */
namespace CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

internal interface IEncryptionService
{
    string EncryptPassword(string password);
    string DecryptPassword(string encryptedPassword);
}
