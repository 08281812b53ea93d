/*
 * Builds the firmware file database path from configuration and creates its directory on demand.
 */
using Microsoft.Extensions.Options;

namespace CalleTro.DeviceApiHub.DataAccess.Repository;

public class FirmwareFileOptions : IFirmwareFileOptions
{
    private readonly IOptions<DbConnectionString> _connectionString;

    public FirmwareFileOptions(IOptions<DbConnectionString> connectionString)
    {
        _connectionString = connectionString;
    }

    public string GetConnectionString()
    {
        // The path is application data, then ConfigDirectoryName, then FirmwareFileDbLocation,
        // returned in shared connection mode.
        var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DbConnectionString.ConfigDirectoryName, _connectionString.Value.FirmwareFileDbLocation);

        CreateDirectoryIfNotExist(fileName);
        return $"Filename={fileName};Connection=shared";

    }
    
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
