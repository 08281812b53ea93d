/*
 * Settings bound from the DbSettings section; the database file name is placed under a fixed
 * application data folder.
 */
namespace CalleTro.NotificationHub.Core.Repositories;
public class DbConnectionString
{
    public const string SectionName = "DbSettings";
    public const string ConfigDirectoryName = "Fenlanix CalleTro";
    public string NotificationDbLocation { get; set; } = "Notifications.db";
}
