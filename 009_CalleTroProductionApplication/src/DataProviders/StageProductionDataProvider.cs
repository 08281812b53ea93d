/*
 * Keeps all stage productions in a concurrent dictionary keyed by id and writes changes to a
 * LiteDB file through a queue. UpdateCollection and RemoveFromCollection change the dictionary at
 * once and enqueue an Upsert or a Delete. SaveDataCollection, running as one background loop,
 * applies the queued messages to the file in the order they arrive. LoadDataCollection fills the
 * dictionary from the file and has to run before the collection is read.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Applications;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.Production.Shared.Entities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CalleTro.Production.Application.DataProviders;

public class StageProductionDataProvider(IInMemoryDbQueue<DbMessage<StageProduction>> inMemoryDbQueue,
    [FromKeyedServices(ModuleDataBase.Production)] IDbFileHandler dbFileHandler,
    ILogger<StageProductionDataProvider> logger) : IDataBase<StageProduction>
{
    public IConcurrentDictionary<int, StageProduction> Collection { get; } = new ConcurrentDictionary<int, StageProduction>();

    public void LoadDataCollection()
    {
        foreach (var production in dbFileHandler.LoadLiteDatabase<StageProduction>())
        {
            // The loaded item is also the update value, so if the file holds two items with the
            // same id, the one read last wins.
            Collection.AddOrUpdate(production.Id, production, (_, _) => production);
        }
    }

    public async Task SaveDataCollection()
    {
        // The outer loop waits for data and ends when WaitToReadAsync returns false; the inner
        // loop drains every available message before waiting again.
        while (await inMemoryDbQueue.Reader.WaitToReadAsync())
        {
            while (inMemoryDbQueue.Reader.TryRead(out var item))
            {
                try
                {
                    // Each message is saved on its own, and a failure is logged so that later
                    // messages are still written.
                    dbFileHandler.SaveLiteDatabase(db =>
                    {
                        // Operation types other than Upsert and Delete write nothing.
                        switch (item.OperationType)
                        {
                            case DbOperationType.Upsert:
                                db.GetCollection<StageProduction>().Upsert(item.Data);
                                break;
                            case DbOperationType.Delete:
                                // Only the queued item's id is used to delete it.
                                db.GetCollection<StageProduction>().Delete(item.Data.Id);
                                break;
                        }
                    });
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, ex.Message);
                }
            }
        }
    }

    public async Task<bool> UpdateCollection(StageProduction item)
    {
        try
        {
            // Memory is updated before the write is queued, so readers see the change at once,
            // before it reaches the file.
            Collection.AddOrUpdate(item.Id, item, (_, _) => item);
            await inMemoryDbQueue.Writer.WriteAsync(new DbMessage<StageProduction>(DbOperationType.Upsert, item));
        }
        catch (Exception ex)
        {
            logger.LogError(ex, ex.Message);
            // Returns false only when updating the dictionary or queuing throws; a failure while
            // saving later is only logged by SaveDataCollection.
            return false;
        }
        return true;
    }

    public async Task<bool> RemoveFromCollection(StageProduction item)
    {
        try
        {
            // Removing an id that is not present changes nothing, but a Delete message is queued
            // anyway.
            Collection.Remove(item.Id, out _);
            await inMemoryDbQueue.Writer.WriteAsync(new DbMessage<StageProduction>(DbOperationType.Delete, item));
        }
        catch (Exception ex)
        {
            logger.LogError(ex, ex.Message);
            return false;
        }
        return true;
    }
}
