/*
 * Checks TLS client certificates by public key per IP address. The first certificate seen from an
 * IP is stored and accepted. Later ones are accepted only if their key bytes match exactly; a
 * mismatch sends a CertificateNotValid notification.
 */
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2.Interfaces;

using System.Security.Cryptography.X509Certificates;

namespace CalleTro.DeviceApiHub.DataAccess.Validators;

public class CertificateValidator : ICertificateValidator
{
    private readonly ISscv2Notifier _notifier;
    private readonly ICertificateRepository _certificates;

    public CertificateValidator(ISscv2Notifier notifier, ICertificateRepository certificates)
    {
        _notifier = notifier;
        _certificates = certificates;
    }
    public bool Validate(X509Certificate2 cert, string ip)
    {
        if (cert == null || string.IsNullOrWhiteSpace(ip))
        {
            return false;
        }

        var comparePublicKeys = ComparePublicKeys(cert, ip);
        // Validate is synchronous, so it blocks until the async comparison completes.
        comparePublicKeys.Wait();
        return comparePublicKeys.Result;
    }

    private async Task<bool> ComparePublicKeys(X509Certificate2 cert, string ip)
    {
        // Compares only the encoded public key bytes, not the whole certificate.
        byte[] certKey = cert.PublicKey.EncodedKeyValue.RawData;
        var existingCert = await _certificates.GetCertificateByIp(ip);

        if (existingCert == null)
        {
            var certificate = new Certificate { Ip = ip, PublicKey = certKey };
            // The first certificate seen from this IP becomes the reference for later checks.
            await _certificates.AddCertificate(certificate);

            return true;
        }

        if (certKey.SequenceEqual(existingCert.PublicKey))
        {
            return true;
        }

        await _notifier.CertificateNotValid(new CertificateNotValidMessage(ip));

        return false;
    }
}
