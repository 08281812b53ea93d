/*
 * Contract exposing named ISseClient instances as key-value pairs for health checks.
 */
using CalleTro.SSCv2.Interfaces;

namespace CalleTro.DeviceApiHub.BaseStation.Managers;

public interface IHealthCheckProvider
{
    public List<KeyValuePair<string, ISseClient>> GetClientsForHealthCheck();
}
