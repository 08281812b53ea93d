/*
 * Builds the LiteDB connection string for the notification database from the configured settings,
 * creating the folder on demand.
 */
using Microsoft.Extensions.Options;

namespace CalleTro.NotificationHub.Core.Repositories;

public class NotificationOptions : INotificationOptions
{
    private readonly IOptions<DbConnectionString> _connectionStringOptions;

    public NotificationOptions(IOptions<DbConnectionString> connectionStringOptions)
    {
        ArgumentNullException.ThrowIfNull(connectionStringOptions.Value);
        _connectionStringOptions = connectionStringOptions;
    }

    /// <summary>
    /// Each call joins the application data folder, the fixed folder name and the configured file
    /// name (Notifications.db by default), so a deleted folder is recreated on the next operation.
    /// If the configured location is an absolute path, Path.Combine drops the earlier parts and
    /// uses it as is. Shared mode lets every operation open and close its own LiteDatabase on the
    /// same file.
    /// </summary>
    public string GetConnectionString()
    {
        var dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            DbConnectionString.ConfigDirectoryName,
            _connectionStringOptions.Value.NotificationDbLocation);

        CreateDirectoryIfNotExist(dbPath);

        return $"Filename={dbPath};Connection=shared";
    }

    private static void CreateDirectoryIfNotExist(string fileName)
    {
        var directoryPath = Path.GetDirectoryName(fileName);

        if (string.IsNullOrWhiteSpace(directoryPath))
        {
            return;
        }

        if (!Directory.Exists(directoryPath))
            Directory.CreateDirectory(directoryPath);
    }

}
