/*
 * Builds the LiteDB connection string for the settings file under the user's application-data
 * folder. It creates the containing folder first, so that opening the database can create the
 * file.
 */
using Microsoft.Extensions.Options;
using System;
using System.IO;

namespace CalleTro.Settings.DataAccess.Repository;

public class SettingsOptions : ISettingsOptions
{
    private readonly IOptions<DbConnectionString> _connectionString;

    public SettingsOptions(IOptions<DbConnectionString> connectionString) =>
        _connectionString = connectionString;

    public string GetConnectionString()
    {
        var baseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), DbConnectionString.ConfigDirectoryName);

        // An absolute SettingsDbLocation replaces the base directory, because Path.Combine drops
        // earlier parts; the default gives ApplicationData, then the folder name, then
        // Settings.db.
        var fileName = Path.Combine(baseDirectory, _connectionString.Value.SettingsDbLocation);

        CreateDirectoryIfNotExist(fileName);

        return $"Filename={fileName};Connection=shared";
    }

    private static void CreateDirectoryIfNotExist(string fileName)
    {
        var dir = Path.GetDirectoryName(fileName);
        if (dir is not null && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
    }

}
