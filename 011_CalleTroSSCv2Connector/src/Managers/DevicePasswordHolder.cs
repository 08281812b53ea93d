/*
 * Stores one base64-encoded credential string per device IP in a concurrent dictionary; adding for
 * a known IP overwrites the previous value.
 */
using System.Collections.Concurrent;
using CalleTro.SSCv2.Interfaces;

namespace CalleTro.SSCv2Connector.Managers;

public class DevicePasswordHolder : IDevicePasswordHolder
{
    private readonly ConcurrentDictionary<string, string> Credentials = new();

    public void AddOrUpdateCredentials(string ip, string base64EncodedCredentials)
    {
        Credentials.AddOrUpdate(ip, base64EncodedCredentials, (key, oldValue) => base64EncodedCredentials);
    }

    public bool TryGetCredentials(string ip, out string base64EncodedCredentials)
    {
        // An entry holding null, empty or whitespace counts as absent.
        return Credentials.TryGetValue(ip, out base64EncodedCredentials) &&
               !string.IsNullOrWhiteSpace(base64EncodedCredentials);
    }

    public void UpdateIP(string oldIp, string newIp)
    {
        // Moves the credentials to newIp, replacing any it already had; nothing happens when oldIp
        // has none.
        if (Credentials.TryRemove(oldIp, out var value)) Credentials[newIp] = value;
    }
}
