/*
 * Builds file locations for the credential store under the user's application data folder, inside
 * a fixed config directory, using file names from bound options. Each getter first creates the
 * file's parent directory, so callers can open the path directly. GetConnectionString also wraps
 * the database path in a LiteDB connection string.
 */
using Microsoft.Extensions.Options;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;

namespace CalleTro.DeviceApiHub.AuthAndLicensing.Repository;

internal class CredentialOption : ICredentialOption
{
    private readonly IOptions<DbConnectionString> _connectionString;
    public CredentialOption(IOptions<DbConnectionString> connectionString)
    {
        _connectionString = connectionString;
    }

    public string GetConnectionString()
    {
        var databasefilepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DbConnectionString.ConfigDirectoryName, _connectionString.Value.CredentialDbLocation);
        CreateDirectoryIfNotExist(databasefilepath);

        // Shared mode opens the file per operation, so other LiteDatabase instances and processes
        // can use the same file. The repository opens a new instance on every call.
        return $"Filename={databasefilepath};Connection=shared";
    }

    public string GetLocationDeviceTempData()
    {
        var tempDataFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DbConnectionString.ConfigDirectoryName, _connectionString.Value.CredentialTempData);
        CreateDirectoryIfNotExist(tempDataFilePath);

        return tempDataFilePath;
    }

    private static void CreateDirectoryIfNotExist(string fileName)
    {
        var directoryName = Path.GetDirectoryName(fileName);
        // GetDirectoryName gives null for a root path, and then no directory is created.
        if (directoryName != null)
            Directory.CreateDirectory(directoryName);
    }
}
