/*
 * Builds the DeviceApiHub database file path from configuration and creates its directory on
 * demand. It also exposes InitialMigration as the starting migration type.
 */
using CalleTro.BuildingBlocks.Application.DataProviders;

using CalleTro.DeviceApiHub.DataAccess.DeviceApiHubMigrations;

using Microsoft.Extensions.Options;

namespace CalleTro.DeviceApiHub.DataAccess.Repository;

public class DeviceApiHubOptions : IDeviceApiHubOptions
{
    private readonly IOptions<DbConnectionString> _connectionString;

    public DeviceApiHubOptions(IOptions<DbConnectionString> connectionString)
    {
        _connectionString = connectionString;
    }

    public Type? InitialMigrationType => typeof(InitialMigration);

    public string GetConnectionString()
    {
        // The path is the application-data folder, then the ConfigDirectoryName folder, then
        // DeviceApiHubDbLocation; a location of "db/hub.db" ends in .../db/hub.db.
        var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DbConnectionString.ConfigDirectoryName, _connectionString.Value.DeviceApiHubDbLocation);

        CreateDirectoryIfNotExist(fileName);
        // The same path as GetDatabasePath, wrapped as a connection string with shared connection
        // mode.
        return $"Filename={fileName};Connection=shared";

    }
    public string GetDatabasePath()
    {
        var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DbConnectionString.ConfigDirectoryName, _connectionString.Value.DeviceApiHubDbLocation);

        CreateDirectoryIfNotExist(fileName);
        return fileName;

    }


    /// <summary>
    /// Path.GetDirectoryName returns null for a root path, so nothing is created then;
    /// Directory.CreateDirectory does nothing if the folder exists.
    /// </summary>
    private static void CreateDirectoryIfNotExist(string fileName)
    {
        // create directory
        var dir = Path.GetDirectoryName(fileName);
        if (dir != null)
        {
            Directory.CreateDirectory(dir);
        }
    }
}
