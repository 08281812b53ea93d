/*
 * Keeps certificates in an in-memory dictionary keyed by Id and saves changes to a database file
 * through a queue. LoadDataCollection fills the dictionary from the file. UpdateCollection and
 * RemoveFromCollection change the dictionary at once and then queue an Upsert or Delete message.
 * SaveDataCollection is a long-running consumer that drains that queue and applies each message to
 * the file, so file writes lag behind the in-memory state.
 */
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Applications;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.DataAccess.DataProviders;

public class CertificateDataProvider(IInMemoryDbQueue<DbMessage<Certificate>> inMemoryDbQueue,
    [FromKeyedServices(ModuleDataBase.DataAccess)] IDbFileHandler dbFileHandler,
    ILogger<CertificateDataProvider> logger) : IDataBase<Certificate>
{
    private readonly ILogger<CertificateDataProvider> _logger = logger;
    private readonly IDbFileHandler _dbFileHandler = dbFileHandler;
    private readonly IInMemoryDbQueue<DbMessage<Certificate>> _inMemoryDbQueue = inMemoryDbQueue;
    /// <summary>
    /// Holds the current state; it is changed before the matching message is queued, so it can be
    /// ahead of the file.
    /// </summary>
    public IConcurrentDictionary<int, Certificate> Collection { get; } = new ConcurrentDictionary<int, Certificate>();

    public void LoadDataCollection()
    {
        var liteDataCollection = _dbFileHandler.LoadLiteDatabase<Certificate>();
        foreach (var cert in liteDataCollection)
        {
            // If the file holds two entries with the same Id, the later one replaces the earlier.
            Collection.AddOrUpdate(cert.Id, cert, (_, _) => cert);
        }
    }

    public async Task SaveDataCollection()
    {
        // Keeps consuming until WaitToReadAsync returns false; the inner loop drains everything
        // already queued before waiting again.
        while (await _inMemoryDbQueue.Reader.WaitToReadAsync())
        {
            while (_inMemoryDbQueue.Reader.TryRead(out var item))
            {
                // A message without Data ends the whole consumer, not just this item, so nothing
                // queued after it is saved by this call.
                if (item.Data == null)
                    return;

                // A failed write is logged and the loop moves on, so one bad message does not stop
                // later ones.
                try
                {
                    _dbFileHandler.SaveLiteDatabase(db =>
                    {
                        // Operation types other than Upsert and Delete fall through the switch and
                        // are ignored.
                        switch (item.OperationType)
                        {
                            case DbOperationType.Upsert:
                                db.GetCollection<Certificate>().Upsert(item.Data);
                                break;
                            case DbOperationType.Delete:
                                db.GetCollection<Certificate>().Delete(item.Data.Id);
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
    /// Returns false only if the dictionary update or the enqueue throws; in that case the
    /// dictionary may already hold the new item even though no message was queued.
    /// </summary>
    public async Task<bool> UpdateCollection(Certificate item)
    {
        try
        {
            Collection.AddOrUpdate(item.Id, item, (_, _) => item);

            await _inMemoryDbQueue.Writer.WriteAsync(new DbMessage<Certificate>(DbOperationType.Upsert, item));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
        return true;
    }

    public async Task<bool> RemoveFromCollection(Certificate item)
    {
        try
        {
            // The result of the removal is discarded, so the Delete message is queued whether or
            // not the Id was present.
            Collection.Remove(item.Id, out var _);

            await _inMemoryDbQueue.Writer.WriteAsync(new DbMessage<Certificate>(DbOperationType.Delete, item));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return false;
        }
        return true;
    }
}
