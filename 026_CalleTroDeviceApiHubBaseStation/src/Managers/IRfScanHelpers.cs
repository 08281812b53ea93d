/*
 * Contract mapping antenna ids to connection names and recognising RF-scan connections.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Managers;

public interface IRfScanHelpers
{
    bool IsRfScan(string connectionName);

    string[] GetSubscriptions(string connectionName);

    string GetConnectionName(string antennaId);
}
