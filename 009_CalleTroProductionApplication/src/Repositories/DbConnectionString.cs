/*
 * Configuration shape for the database file location, read under the DbSettings section name and
 * placed below a fixed subdirectory name.
 */
namespace CalleTro.Production.Application.Repositories
{
    public class DbConnectionString
    {
        public const string SectionName = "DbSettings";
        public const string ConfigDirectoryName = "Fenlanix CalleTro";

        public string ProductionDbLocation { get; set; } = "StageProductions.db";
    }
}
