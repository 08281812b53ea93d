/*
 * Supplies the connection string used to open the settings database.
 */
namespace CalleTro.Settings.DataAccess.Repository;

public interface ISettingsOptions
{
    string GetConnectionString();
}
