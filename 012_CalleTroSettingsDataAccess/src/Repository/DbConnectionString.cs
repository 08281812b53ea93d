namespace CalleTro.Settings.DataAccess.Repository
{
    public class DbConnectionString
    {
        /// <summary>
        /// Represents the name of the configuration section for database connection settings.
        /// Typically used when retrieving or binding configuration values related to the database connection.
        /// </summary>
        public const string SectionName = "DbSettings";

        /// <summary>
        /// Represents the name of the directory where the configuration files are stored.
        /// Typically used for accessing application configuration settings.
        /// </summary>
        public const string ConfigDirectoryName = "Fenlanix CalleTro";

        /// <summary>
        /// Gets or sets the location of the settings database.
        /// </summary>
        public string SettingsDbLocation { get; set; } = "Settings.db";
    }
}
