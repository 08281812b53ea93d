/*
 * Reads and writes a LiteDB database file whose path and connection string come from an options
 * object. Every read first runs migrations through SaveLiteDatabase on a connection opened from
 * the connection string. It then copies the whole file into memory under a lock and opens that
 * copy, so results come from a snapshot. Writes open the database by connection string, run the
 * caller's action and checkpoint.
 */
using System.IO.Abstractions;
using System.Reflection;
using CalleTro.BuildingBlocks.Application.Interfaces;

namespace CalleTro.BuildingBlocks.Application.DataProviders;

public class DbFileHandler<TOption> : IDbFileHandler where TOption : IDatabaseOptions
{
    private readonly IDatabaseOptions _option;
    private readonly IFileSystem _fileSystem;
    private readonly IDbMigrator _dbMigrator;
    /// <summary>
    /// Serialises the existence check, creation and read of the file, but only within this
    /// instance.
    /// </summary>
    private readonly Lock _lock = new();

    public DbFileHandler(TOption option, IFileSystem fileSystem, IDbMigrator dbMigrator)
    {
        _option = option;
        _fileSystem = fileSystem;
        _dbMigrator = dbMigrator;
        // A process-wide LiteDB mapper setting that keeps empty strings as empty strings instead
        // of null, for every mapper user and not only this handler.
        LiteDB.BsonMapper.Global.EmptyStringToNull = false;
    }

    public IEnumerable<TEntity> LoadLiteDatabase<TEntity>()
    {
        using var liteDb = LoadDatabaseFile();
        // ToList runs the query before the using block disposes the database; a lazy sequence
        // would be enumerated after it closed.
        return liteDb.GetCollection<TEntity>().FindAll().ToList();
    }

    public IEnumerable<LiteDB.BsonDocument> LoadLiteDatabase(string nameOfCollection)
    {
        using var liteDb = LoadDatabaseFile();
        return liteDb.GetCollection(nameOfCollection, LiteDB.BsonAutoId.ObjectId).FindAll().ToList();
    }

    private LiteDB.LiteDatabase LoadDatabaseFile()
    {
        ApplyMigrations();

        return new LiteDB.LiteDatabase(LoadOrCreateDatabaseStream());
    }

    private void ApplyMigrations()
    {
        // When the options name a migration type, migrations come from that type's assembly;
        // otherwise the migrator chooses the assembly.
        if (_option.InitialMigrationType != null)
        {
            var migrationAssembly = Assembly.GetAssembly(_option.InitialMigrationType);
            if (migrationAssembly == null)
            {
                throw new ArgumentException("Assembly could not be found");
            }

            SaveLiteDatabase(database => _dbMigrator.Migrate(database, migrationAssembly));
        }
        else
        {
            SaveLiteDatabase(database => _dbMigrator.Migrate(database));
        }
    }

    private MemoryStream LoadOrCreateDatabaseStream()
    {
        var memoryStream = new MemoryStream();

        using var _ = _lock.EnterScope();
        if (!_fileSystem.File.Exists(_option.GetDatabasePath()))
        {
            // Creating an empty file first lets ReadAllBytes succeed on a first run.
            _fileSystem.File.Create(_option.GetDatabasePath()).Close();
        }

        var bytesFromFile = _fileSystem.File.ReadAllBytes(_option.GetDatabasePath());
        memoryStream.Write(bytesFromFile, 0, bytesFromFile.Length);

        return memoryStream;
    }

    public bool SaveLiteDatabase(Action<LiteDB.LiteDatabase> dataCollectionAction)
    {
        using var liteDb = new LiteDB.LiteDatabase(_option.GetConnectionString());

        dataCollectionAction(liteDb);
        // Checkpoint moves logged changes into the data file, so the next in-memory read sees
        // them.
        liteDb.Checkpoint();
        return true;
    }
}
