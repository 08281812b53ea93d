/*
 * Builds the location of the production database from the user's application-data folder, a fixed
 * subdirectory and the configured file name, and names the initial migration type. Both path
 * methods create the containing directory before returning, so callers can open the file without
 * preparing folders. GetConnectionString wraps the same path in a connection string that requests
 * a shared connection.
 */
using CalleTro.BuildingBlocks.Application.DataProviders;
using CalleTro.Production.Application.Migrations;
using Microsoft.Extensions.Options;

namespace CalleTro.Production.Application.Repositories
{
    public class ProductionOption : IProductionOption
    {
        private readonly IOptions<DbConnectionString> _connectionString;


        public ProductionOption(IOptions<DbConnectionString> connectionString)
        {
            _connectionString = connectionString;
        }

        /// <inheritdoc />
        public Type InitialMigrationType => typeof(InitialMigration);

        /// <inheritdoc />
        public string GetConnectionString()
        {
            string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                DbConnectionString.ConfigDirectoryName, _connectionString.Value.ProductionDbLocation);
            CreateDirectoryIfNotExist(fileName);
            // With the default setting the path ends in the fixed subdirectory followed by
            // StageProductions.db, and the result reads Filename= that path, then
            // ;Connection=shared.
            return $"Filename={fileName};Connection=shared";
        }

        /// <inheritdoc />
        public string GetDatabasePath()
        {
            string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                DbConnectionString.ConfigDirectoryName, _connectionString.Value.ProductionDbLocation);
            CreateDirectoryIfNotExist(fileName);
            return fileName;
        }

        private static void CreateDirectoryIfNotExist(string fileName)
        {
            string? directory = Path.GetDirectoryName(fileName);
            // GetDirectoryName returns null for a root path, so creation is skipped there.
            // CreateDirectory also creates any missing parent folders.
            if (directory != null && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);
        }
    }
}
