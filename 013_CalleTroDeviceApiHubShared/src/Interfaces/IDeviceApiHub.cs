/*
 * Opens or closes device connections grouped by production id.
 */
namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IDeviceApiHub
{
    Task OpenConnections(int productionId);
    Task CloseConnections(int productionId);
}
