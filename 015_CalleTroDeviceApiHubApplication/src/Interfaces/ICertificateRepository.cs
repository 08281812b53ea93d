/*
 * Stores, looks up and deletes device certificates by IP address; deletion reports its outcome as
 * a bool.
 */
using CalleTro.DeviceApiHub.Contracts.Models;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.Application.Interfaces;

public interface ICertificateRepository
{
    Task<Certificate> GetCertificateByIp(string ip);

    Task<int> AddCertificate(Certificate certificate);

    Task<bool> DeleteCertificateByIp(string ip);
}
