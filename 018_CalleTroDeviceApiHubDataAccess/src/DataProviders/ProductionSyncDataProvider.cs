/*
 * Follows the same pattern as the certificate provider for production sync state, but the
 * in-memory dictionary is keyed by BaseStationId rather than Id, so it holds at most one entry per
 * base station. LoadDataCollection fills the dictionary from the database file. UpdateCollection
 * and RemoveFromCollection change it immediately and queue an Upsert or Delete message.
 * SaveDataCollection is a long-running consumer that drains that queue into the file.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Applications;
using CalleTro.BuildingBlocks.Contracts.Enums;

using CalleTro.DeviceApiHub.Shared.State;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.DataAccess.DataProviders;

public class ProductionSyncDataProvider(IInMemoryDbQueue<DbMessage<ProductionSync>> inMemoryDbQueue,
    [FromKeyedServices(ModuleDataBase.DataAccess)] IDbFileHandler dbFileHandler,
    ILogger<ProductionSyncDataProvider> logger) : IDataBase<ProductionSync>
{
    private readonly ILogger<ProductionSyncDataProvider> _logger = logger;
    private readonly IDbFileHandler _dbFileHandler = dbFileHandler;
    private readonly IInMemoryDbQueue<DbMessage<ProductionSync>> _inMemoryDbQueue = inMemoryDbQueue;
    /// <summary>
    /// Holds one entry per BaseStationId; it can be ahead of the file while queued messages are
    /// pending.
    /// </summary>
    public IConcurrentDictionary<int, ProductionSync> Collection { get; } = new ConcurrentDictionary<int, ProductionSync>();

    public void LoadDataCollection()
    {
        var liteDataCollection = _dbFileHandler.LoadLiteDatabase<ProductionSync>();
        foreach (var state in liteDataCollection)
        {
            // Entries sharing a BaseStationId collapse to the last one read, even if their Ids
            // differ.
            Collection.AddOrUpdate(state.BaseStationId, state, (_, _) => state);
        }
    }

    public async Task SaveDataCollection()
    {
        // Runs until WaitToReadAsync returns false; TryRead empties the queued backlog before the
        // next wait.
        while (await _inMemoryDbQueue.Reader.WaitToReadAsync())
        {
            while (_inMemoryDbQueue.Reader.TryRead(out var item))
            {
                // The null-conditional also covers a null message; either case ends the whole
                // consumer, and later queued messages are left unsaved by this call.
                if (item?.Data == null)
                    return;

                // An error from one write is logged and the next message is still processed.
                try
                {
                    _dbFileHandler.SaveLiteDatabase(db =>
                    {
                        switch (item.OperationType)
                        {
                            case DbOperationType.Upsert:
                                db.GetCollection<ProductionSync>().Upsert(item.Data);
                                break;
                            case DbOperationType.Delete:
                                // The file entry is addressed by Id while the dictionary uses
                                // BaseStationId, so the item passed to RemoveFromCollection needs
                                // both set for the two stores to match.
                                db.GetCollection<ProductionSync>().Delete(item.Data.Id);
                                break;
                        }
                    });
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Updates the dictionary first, then queues an Upsert; a false result means one of those steps
    /// threw, and the dictionary may already reflect the change without a queued save.
    /// </summary>
    public async Task<bool> UpdateCollection(ProductionSync item)
    {
        try
        {
            Collection.AddOrUpdate(item.BaseStationId, item, (_, _) => item);

            await _inMemoryDbQueue.Writer.WriteAsync(new DbMessage<ProductionSync>(DbOperationType.Upsert, item));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
        return true;
    }

    public async Task<bool> RemoveFromCollection(ProductionSync item)
    {
        try
        {
            // The removal result is ignored, so a Delete is queued even when no entry existed for
            // this BaseStationId.
            Collection.Remove(item.BaseStationId, out var _);

            await _inMemoryDbQueue.Writer.WriteAsync(new DbMessage<ProductionSync>(DbOperationType.Delete, item));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
        return true;
    }
}
