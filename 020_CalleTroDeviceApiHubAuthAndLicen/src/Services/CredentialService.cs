/*
 * Keeps device passwords encrypted in the repository, keyed by serial number. It also puts Base64
 * "user:password" strings into the device password holder, keyed by IP address.
 * GetCredentialAndUpdateMemory joins the two: it loads the stored entry by serial, decrypts it
 * through the encryption service and passes the plain password to
 * RefreshCredentialMemoryControlUser. Every public method catches all exceptions, logs them and
 * reports failure as false or an empty string instead of throwing.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.AuthAndLicensing.Repository.Entities;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using CalleTro.SSCv2.Interfaces;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Services;

internal class CredentialService(ICredentialRepository credentialRepository,
    IEncryptionService encryptionService,
    IDevicePasswordHolder devicePasswordHolder,
    ILogger<CredentialService> logger) : ICredentialService
{
    private readonly ICredentialRepository _credentialRepository = credentialRepository;
    private readonly IEncryptionService _encryptionService = encryptionService;

    private readonly IDevicePasswordHolder _devicePasswordHolder = devicePasswordHolder;

    /// <summary>
    /// Fixed user names and initial password used to build the encoded credentials. The control
    /// name is paired with the password from the store; the initial pair never touches the store.
    /// </summary>
    private const string ControlUserName = "controlFenlanix";
    private const string InitialUserName = "initialFenlanix";
    private const string InitialUserPassword = "fenlanix";

    private readonly ILogger<CredentialService> _logger = logger;

    // DB
    public async Task<bool> SavePasswordInDb(string serial, string password)
    {
        try
        {
            // Encryption runs before any repository call, so if it throws, nothing is deleted and
            // false is returned.
            var credential = new CredentialEntity
            {
                Serial = serial,
                Password = _encryptionService.EncryptPassword(password),
                Created = DateTime.Now
            };

            // Replaces rather than updates: an existing entry for the serial is deleted before the
            // new one is added, so the serial keeps at most one entry.
            var oldCredential = await _credentialRepository.GetCredentialByDeviceSerial(serial);
            if (oldCredential != null)
            {
                await _credentialRepository.DeleteCredential(oldCredential.Id);
            }
            await _credentialRepository.AddCredential(credential);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }

        return true;
    }

    public async Task<string> GetPasswordFromDb(string serial)
    {
        try
        {
            var credential = await _credentialRepository.GetCredentialByDeviceSerial(serial);

            // A missing entry and a failed lookup or decryption both yield an empty string.
            if (credential != null) return _encryptionService.DecryptPassword(credential.Password);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return string.Empty;
        }

        return string.Empty;
    }

    public async Task<bool> GetCredentialAndUpdateMemory(string ipAddress, string serial)
    {
        try
        {
            var credential = await _credentialRepository.GetCredentialByDeviceSerial(serial);
            // A missing entry is logged and gives false without touching memory, so the holder
            // keeps whatever it already had for that IP.
            if (credential == null)
            {
                _logger.LogError("Error Credential Service: password not found in DB against serial, {serial}", serial);
                return false;
            }
            var password = _encryptionService.DecryptPassword(credential.Password);
            return RefreshCredentialMemoryControlUser(ipAddress, password);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
    }

    // Memory 
    public bool RefreshCredentialMemoryControlUser(string ipAddress, string? password)
    {
        try
        {
            // A null password is interpolated as nothing, so the encoded text is just the user
            // name followed by a colon.
            var encodedCredentials = EncodeCredentials(ControlUserName, password);
            _devicePasswordHolder.AddOrUpdateCredentials(ipAddress, encodedCredentials);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
    }

    public bool ResetCredentialMemory(string ipAddress)
    {
        try
        {
            // Stores an empty string rather than removing the entry, so the IP stays in the holder
            // with blank credentials.
            _devicePasswordHolder.AddOrUpdateCredentials(ipAddress, string.Empty);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
    }

    public bool RefreshCredentialMemoryInitialUser(string ipAddress)
    {
        try
        {
            var encodedCredentials = EncodeCredentials(InitialUserName, InitialUserPassword);
            _devicePasswordHolder.AddOrUpdateCredentials(ipAddress, encodedCredentials);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
    }

    public bool SyncPasswordHolder(string oldIpAddress, string ipAddress)
    {
        try
        {
            // Re-keying is left to the holder's UpdateIP; any exception it throws is logged and
            // gives false.
            _devicePasswordHolder.UpdateIP(oldIpAddress, ipAddress);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
    }

    private static string EncodeCredentials(string userName, string? password)
    {
        // Example: user "u" and password "p" give "u:p", whose UTF-8 bytes 75 3A 70 encode to
        // "dTpw".
        var credentials = $"{userName}:{password}";
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(credentials));
    }
}
