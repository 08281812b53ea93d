/*
 * Stores device certificates in the shared IDataBase<Certificate> collection under integer ids and
 * finds them by IP with a linear scan over all values.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.DataAccess.Repository;

public class CertificateRepository : ICertificateRepository
{
    private readonly IDataBase<CalleTro.DeviceApiHub.Contracts.Models.Certificate> _dataBase;
    /// <summary>
    /// Static, so every instance shares one lock and id assignment stays serialized.
    /// </summary>
    private static readonly object _addLock = new object();

    public CertificateRepository(IDataBase<CalleTro.DeviceApiHub.Contracts.Models.Certificate> dataBase)
    {
        _dataBase = dataBase;
    }

    public Task<CalleTro.DeviceApiHub.Contracts.Models.Certificate?> GetCertificateByIp(string ip)
    {
        // Returns the first certificate whose Ip matches, or null when none does.
        return Task.FromResult(_dataBase.Collection.Values.FirstOrDefault(x => x.Ip == ip));
    }

    public Task<int> AddCertificate(CalleTro.DeviceApiHub.Contracts.Models.Certificate certificate)
    {
        int id = 0;
        lock (_addLock)
        {
            if (_dataBase.Collection.Count > 0)
            {
                // The next id is the current maximum plus one: keys {1, 4} give 5, and an empty
                // collection gives 1.
                id = _dataBase.Collection.Keys.Max();
            }
            id++;
            certificate.Id = id;
            _dataBase.UpdateCollection(certificate);
        }
        return Task.FromResult(id);
    }

    public Task<bool>  DeleteCertificateByIp(string ip)
    {
        var certToDelete = _dataBase.Collection.Values.FirstOrDefault(x => x.Ip == ip);
        if (certToDelete != null)
        {
            return _dataBase.RemoveFromCollection(certToDelete);
        }

        // False when no certificate has this IP.
        return Task.FromResult(false);
    }
}
