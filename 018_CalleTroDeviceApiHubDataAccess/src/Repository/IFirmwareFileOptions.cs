/*
 * Declares a single method that returns a connection string for the firmware files.
 */
namespace CalleTro.DeviceApiHub.DataAccess.Repository;

public interface IFirmwareFileOptions
{
    string GetConnectionString();
}
