/*
 * DbSettings values: relative database file locations placed under the application-data folder.
 */
namespace CalleTro.DeviceApiHub.DataAccess.Repository;

public class DbConnectionString
{
    public const string SectionName = "DbSettings";
    public const string ConfigDirectoryName = "Fenlanix CalleTro";

    public required string DeviceApiHubDbLocation { get; set; }

    public required string FirmwareFileDbLocation { get; set; }
}
