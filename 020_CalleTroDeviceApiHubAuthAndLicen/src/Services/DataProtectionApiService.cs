/*
 * Encrypts and decrypts password strings with AES-CBC under a key kept in a file protected by
 * Windows DPAPI for the current user. Each call first resolves the file path from the credential
 * options. It then either creates and writes a fresh random key or reads and unprotects the
 * existing one, so the first call creates the key and later calls, even after a restart, reuse it.
 * The output is Base64 of the random IV followed by the ciphertext, and decryption splits that
 * same layout apart again.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Services;
internal class DataProtectionApiService : IEncryptionService
{
    private readonly ILogger<DataProtectionApiService> _logger;
    private byte[]? _secretKey;
    private string? _pathToStoredKey;

    /// <summary>
    /// Block size in bytes: 128 bits gives 16, which is also the IV length CBC needs. It is read
    /// once from an Aes instance made only for this.
    /// </summary>
    private readonly int _initializationVectorLength = Aes.Create().BlockSize / 8;
    private readonly ICredentialOption _credentialOption;

    public DataProtectionApiService(ICredentialOption credentialOption, ILogger<DataProtectionApiService> logger)
    {
        _logger = logger;
        _credentialOption = credentialOption;
    }

    public string EncryptPassword(string password)
    {
        InitialCheckSecretKey();
        ValidateSecretKey(_secretKey);
        var passwordAsBytes = Encoding.UTF8.GetBytes(password);

        // The IV is never set, so each new Aes instance brings its own random IV, which is stored
        // in front of the ciphertext. Example: a 5-byte password pads to one 16-byte block, giving
        // 16 + 16 = 32 bytes, or 44 Base64 characters.
        using var aes = Aes.Create();
        aes.Key = _secretKey;

        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;

        using var encryptor = aes.CreateEncryptor();

        var encryptedBytes = encryptor.TransformFinalBlock(passwordAsBytes, 0, passwordAsBytes.Length);
        var result = new byte[aes.IV.Length + encryptedBytes.Length];

        Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
        Buffer.BlockCopy(encryptedBytes, 0, result, aes.IV.Length, encryptedBytes.Length);

        return Convert.ToBase64String(result);
    }

    public string DecryptPassword(string encryptedPassword)
    {
        InitialCheckSecretKey();
        ValidateSecretKey(_secretKey);
        var fullCipher = Convert.FromBase64String(encryptedPassword);

        // The input must hold at least a full IV; everything after it is treated as ciphertext.
        if (fullCipher.Length < _initializationVectorLength)
        {
            throw new ArgumentException("The hashed password is too short", nameof(encryptedPassword));
        }

        var iv = new byte[_initializationVectorLength];
        var cipher = new byte[fullCipher.Length - iv.Length];

        Buffer.BlockCopy(fullCipher, 0, iv, 0, iv.Length);
        Buffer.BlockCopy(fullCipher, iv.Length, cipher, 0, fullCipher.Length - iv.Length);

        using var aes = Aes.Create();
        aes.Key = _secretKey;
        aes.IV = iv;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;

        using var decryptor = aes.CreateDecryptor();
        var result = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);

        return Encoding.UTF8.GetString(result);
    }

    private bool KeyExistsInSecureStorage()
    {
        // An empty file counts as missing, so a zero-length key file gets overwritten with a new
        // key.
        return File.Exists(_pathToStoredKey)
               && new FileInfo(_pathToStoredKey).Length > 0;
    }

    private byte[] StoreKeyInSecureStorage()
    {
        using var aes = Aes.Create();

        // A new Aes instance comes with a random key of the default 256-bit size. Only its
        // DPAPI-protected form is written, and the raw key is returned for immediate use.
        // Overwriting the file means values encrypted under an earlier key can no longer be
        // decrypted.
        var cipher = ProtectedData.Protect(
            aes.Key,
            null, // Could be added for additional security, or left null for default
            DataProtectionScope.CurrentUser);

        File.WriteAllBytes(_pathToStoredKey, cipher);

        return aes.Key;
    }

    private byte[] GetKeyFromSecureStorage()
    {
        // CurrentUser scope means only the same Windows user can unprotect the file; under another
        // account this call throws.
        return ProtectedData.Unprotect(
            File.ReadAllBytes(_pathToStoredKey),
            null,
            DataProtectionScope.CurrentUser);
    }

    private void ValidateSecretKey(byte[] secretKey)
    {
        // AES accepts only these lengths. Anything else, including null when no key was loaded, is
        // logged and rejected before use.
        if (secretKey == null || secretKey.Length is not (16 or 24 or 32)) // 128, 192 or 256 bits
        {
            _logger.LogError("Invalid key used for encryption");
            throw new ArgumentException("Invalid key");
        }
    }

    private void InitialCheckSecretKey()
    {
        // The path is resolved on first use and cached, but the key itself is read from the file
        // again on every call.
        if (string.IsNullOrWhiteSpace(_pathToStoredKey))
        {
            _pathToStoredKey = _credentialOption.GetLocationDeviceTempData();
        }

        if (!KeyExistsInSecureStorage())
        {
            // Create new key
            _secretKey = StoreKeyInSecureStorage();
        }
        else
        {
            // Read key from file
            _secretKey = GetKeyFromSecureStorage();
        }
    }
}
