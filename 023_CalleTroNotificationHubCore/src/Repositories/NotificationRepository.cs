/*
 * Stores notification records as BSON documents in one LiteDB collection, opening a new connection
 * for every operation and disposing it before returning. Documents pass through NotificationMapper
 * in both directions. The constructor runs migrations first, and because the repository is
 * registered as a singleton this happens once per container.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Contracts.Notifications.Models;
using CalleTro.NotificationHub.Core.Enums;
using CalleTro.NotificationHub.Core.Mappers;
using CalleTro.NotificationHub.Core.Models;
using LiteDB;

namespace CalleTro.NotificationHub.Core.Repositories;

public class NotificationRepository : INotificationRepository
{
    private const string Table = "notification";

    public NotificationRepository(INotificationOptions options, IDbMigrator dbMigrator)
    {
        _options = options;
        _dbMigrator = dbMigrator;

        Migrate();
    }

    private readonly INotificationOptions _options;
    private readonly IDbMigrator _dbMigrator;

    private void Migrate()
    {
        using var db = new LiteDatabase(_options.GetConnectionString());
        _dbMigrator.Migrate(db);
    }
    public PagedResult<HistoryNotificationParameters> GetNotificationsByPage(int pageNumber, int numberOfItemsPerPage,
        NotificationSeverity[]? severity = null, NotificationOrder? order = null)
    {
        using var db = new LiteDatabase(_options.GetConnectionString());
        var collection = db.GetCollection(Table);

        // Pages are 1-based: page 3 with 20 per page skips 40 documents.
        var skip = numberOfItemsPerPage * (pageNumber - 1);

        var query = collection.Query();

        // A null or empty array means no filter; otherwise severities match by enum name, the same
        // text Save stores.
        if (severity is not null && severity.Length > 0)
        {
            var severityArray = new BsonArray(severity.Select(item => new BsonValue(item.ToString())));
            query = query.Where(Query.In("severity", severityArray));
        }

        // A null order sorts newest first.
        query = order switch
        {
            NotificationOrder.Asc => query.OrderBy(x => x["timeStamp"]),
            NotificationOrder.Desc => query.OrderByDescending(x => x["timeStamp"]),
            _ => query.OrderByDescending(x => x["timeStamp"])
        };

        // Total counts every matching document before paging; Size is what was actually returned,
        // smaller on the last page.
        var total = query.Count();
        var items = query.Skip(skip).Limit(numberOfItemsPerPage).ToList().ConvertAll(NotificationMapper.MapFromDocument);

        return new PagedResult<HistoryNotificationParameters>
        {
            Current = pageNumber,
            Size = items.Count,
            Total = total,
            Items = items
        };
    }

    public void Save(NotificationParameters notificationParameters, NotificationSeverity severity)
    {
        var parameters = NotificationMapper.MapToDocument(notificationParameters, severity);

        using var db = new LiteDatabase(_options.GetConnectionString());
        var collection = db.GetCollection(Table);

        // The mapper assigns a new Guid id, so saving the same notification twice gives two
        // records.
        collection.Insert(parameters);
    }

    public IList<(Guid id, bool result)> Delete(Guid[] ids)
    {
        using var db = new LiteDatabase(_options.GetConnectionString());
        var collection = db.GetCollection(Table);

        // Each id is deleted separately on this one connection; a result is false when no document
        // had that id, including a repeated id after its first deletion. ToList runs the deletes
        // before the database is disposed.
        return ids.Select(id =>
        {
            var result = collection.Delete(id);
            return (id, result);
        }).ToList();
    }

    public void DeleteAll()
    {
        using var db = new LiteDatabase(_options.GetConnectionString());
        var collection = db.GetCollection(Table);

        collection.DeleteAll();

    }
}
