/*
 * Decides whether an X509 certificate is accepted for a given IP address.
 */
using System.Security.Cryptography.X509Certificates;

namespace CalleTro.SSCv2.Interfaces
{
    public interface ICertificateValidator
    {
        bool Validate(X509Certificate2 cert, string ip);
    }
}
