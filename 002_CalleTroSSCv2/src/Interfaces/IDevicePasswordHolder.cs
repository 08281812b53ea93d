/*
 * Stores base64-encoded credentials keyed by device IP, with a TryGet lookup and re-keying when an
 * IP changes.
 */
namespace CalleTro.SSCv2.Interfaces
{
    public interface IDevicePasswordHolder
    {
        void AddOrUpdateCredentials(string ip, string base64EncodedCredentials);
        bool TryGetCredentials(string ip, out string base64EncodedCredentials);

        void UpdateIP(string oldIp, string newIp);
    }
}
