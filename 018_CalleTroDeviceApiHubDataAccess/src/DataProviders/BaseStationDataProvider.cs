/*
 * Keeps base station records in an in-memory concurrent dictionary keyed by Id and writes changes
 * to a database file through a queue. LoadDataCollection fills the dictionary from the file
 * handler. UpdateCollection and RemoveFromCollection change the dictionary first and then enqueue
 * an Upsert or Delete message. SaveDataCollection is the long-running consumer that drains those
 * messages and writes each one through the file handler in queue order, so callers never wait on
 * disk writes.
 */
using CalleTro.BuildingBlocks.Application.Factories;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Applications;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Threading.Channels;

namespace CalleTro.DeviceApiHub.DataAccess.DataProviders;
public class BaseStationDataProvider : IDataBase<BaseStationDto>
{
    private readonly ILogger<BaseStationDataProvider> _logger;
    private readonly IDbFileHandler _dbFileHandler;
    private readonly IInMemoryDbQueue<DbMessage<BaseStationDto>> _inMemoryDbQueue;
    public IConcurrentDictionary<int, BaseStationDto> Collection { get; }

    public BaseStationDataProvider(IInMemoryDbQueue<DbMessage<BaseStationDto>> inMemoryDbQueue,
                                   [FromKeyedServices(ModuleDataBase.DeviceApiHub)] IDbFileHandler dbFileHandler,
                                   IConcurrentDictionaryFactory concurrentDictionaryFactory,
                                   ILogger<BaseStationDataProvider> logger)
    {
        _dbFileHandler = dbFileHandler;
        _inMemoryDbQueue = inMemoryDbQueue;
        _logger = logger;
        // The dictionary is the read model other code sees; the database file only catches up as
        // queued messages are processed.
        Collection = concurrentDictionaryFactory.Create<int, BaseStationDto>();
    }

    public void LoadDataCollection()
    {
        var records = _dbFileHandler.LoadLiteDatabase<BaseStationDto>();

        foreach (var documentItem in records)
        {
            // The replace delegate makes a later record with the same Id overwrite an earlier one,
            // so duplicates or a repeated load do not fail.
            Collection.AddOrUpdate(documentItem.Id, documentItem, (_, _) => documentItem);
        }
    }

    public async Task SaveDataCollection()
    {
        while (true)
        {
            // Drains every message already queued without awaiting, then falls through to wait for
            // more.
            while (_inMemoryDbQueue.Reader.TryRead(out var data))
            {
                ProcessDbMessage(data);
            }

            // WaitToReadAsync suspends until more messages arrive; once it reports false, no more
            // will come and the consumer returns.
            if (!await _inMemoryDbQueue.Reader.WaitToReadAsync())
                break;
        }
    }

    private void ProcessDbMessage(DbMessage<BaseStationDto> dbMessage)
    {
        // A message without Data is dropped with no write and no log entry.
        if (dbMessage.Data is null)
        {
            return;
        }

        try
        {
            _dbFileHandler.SaveLiteDatabase((db) =>
            {
                // Only Upsert and Delete are handled; any other operation type opens the save but
                // writes nothing.
                switch (dbMessage.OperationType)
                {
                    case DbOperationType.Upsert:
                        if (dbMessage.Data is not null)
                        {
                            var col = db.GetCollection<BaseStationDto>();
                            col.Upsert(dbMessage.Data);
                        }
                        break;
                    case DbOperationType.Delete:
                        // Delete addresses the collection by the DTO type's name and removes the
                        // document by its Id.
                        db.GetCollection(typeof(BaseStationDto).Name).Delete(dbMessage.Data.Id);
                        break;
                }
            });

        }
        catch (Exception ex)
        {
            // A failed write is logged and that message is lost, but the consumer loop keeps
            // running for later messages.
            _logger.LogError(ex, ex.Message);
        }
    }

    public async Task<bool> UpdateCollection(BaseStationDto item)
    {
        try
        {
            Collection.AddOrUpdate(item.Id, item, (_, _) => item);
            // The dictionary already holds the new value, so a failure here returns false even
            // though readers can see the change.
            await _inMemoryDbQueue.Writer.WriteAsync(new(DbOperationType.Upsert, item));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
        return true;
    }
    public async Task<bool> RemoveFromCollection(BaseStationDto item)
    {
        try
        {
            // Removal is tried up to 5 times with a 400 ms pause after each failure; if all 5
            // attempts fail, 5 pauses (2000 ms) pass before the TimeoutException is thrown.
            var retries = 0;
            while (!Collection.Remove(item.Id, out _))
            {
                await Task.Delay(400);

                if (++retries >= 5)
                {
                    throw new TimeoutException($"Failed to remove base station with id {item.Id} from concurrent dictionary after {retries} retries.");
                }
            }

            // The Delete is queued only after the dictionary removal succeeded; on timeout nothing
            // is queued and false is returned.
            await _inMemoryDbQueue.Writer.WriteAsync(new(DbOperationType.Delete, item));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }

        return true;
    }
}
