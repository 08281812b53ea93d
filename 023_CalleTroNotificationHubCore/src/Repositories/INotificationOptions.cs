/*
 * Supplies the LiteDB connection string that each repository operation opens.
 */
namespace CalleTro.NotificationHub.Core.Repositories;

public interface INotificationOptions
{
    string GetConnectionString();
}
