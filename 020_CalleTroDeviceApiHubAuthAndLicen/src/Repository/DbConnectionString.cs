/*
 * Options for the credential store: the settings section name, the config folder name, and default
 * file names for the database and temp data.
 */
namespace CalleTro.DeviceApiHub.AuthAndLicensing.Repository
{
    internal class DbConnectionString
    {
        public const string DbSectionName = "DbSettings";
        public string CredentialDbLocation { get; set; } = "Auth.db";
        public string CredentialTempData { get; set; } = "TempData.dat";
        public const string ConfigDirectoryName = "Fenlanix CalleTro";
    }
}
