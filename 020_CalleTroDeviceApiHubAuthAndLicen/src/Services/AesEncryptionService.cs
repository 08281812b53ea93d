/*
 * Produces the same Base64 layout of IV followed by ciphertext as the file-key service, with
 * AES-CBC and PKCS7 padding. The key, however, is the UTF-8 bytes of a fixed string field. Any
 * instance can therefore decrypt what another produced, on any machine or account, with no key
 * file involved.
 */
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

using System;
using System.Security.Cryptography;
using System.Text;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Services;
internal class AesEncryptionService : IEncryptionService
{
    private readonly string _secretKey = "PLACEHOLDER_KEY!";

    public string EncryptPassword(string password)
    {
        var passwordAsBytes = Encoding.UTF8.GetBytes(password);

        using var aes = Aes.Create();

        // The Key setter accepts the string only if its UTF-8 byte count is 16, 24 or 32.
        aes.Key = Encoding.UTF8.GetBytes(_secretKey);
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
        var fullCipher = Convert.FromBase64String(encryptedPassword);

        // The IV length is fixed at 16 bytes, matching AES's 128-bit block, and must agree with
        // what EncryptPassword wrote in front of the ciphertext.
        var iv = new byte[16];
        var cipher = new byte[fullCipher.Length - iv.Length];

        Buffer.BlockCopy(fullCipher, 0, iv, 0, iv.Length);
        Buffer.BlockCopy(fullCipher, iv.Length, cipher, 0, fullCipher.Length - iv.Length);

        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(_secretKey);
        aes.IV = iv;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;

        using var decryptor = aes.CreateDecryptor();
        var result = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);

        return Encoding.UTF8.GetString(result);
    }
}
