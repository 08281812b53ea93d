/*
 * Runs LiteDbMigrations over a LiteDB database, collecting migrations from one assembly that the
 * caller gives or that is taken from the calling assembly.
 */
using System.Reflection;
using CalleTro.BuildingBlocks.Application.Interfaces;
using LiteDbMigrations;
using Microsoft.Extensions.Logging;

namespace CalleTro.BuildingBlocks.Application.DataProviders;

public class LiteDbMigrator(
    ILogger<LiteDbMigrationRunner> logger)
    : IDbMigrator
{
    public void Migrate<TDatabase>(TDatabase db)
    {
        // This is the assembly of the method calling Migrate; when called from DbFileHandler it is
        // the assembly holding DbFileHandler.
        var assembly = Assembly.GetCallingAssembly();

        if (assembly == null)
        {
            throw new ArgumentException("Calling assembly could not be determined.");
        }

        Migrate(db, assembly);
    }

    public void Migrate<TDatabase>(TDatabase db, Assembly assembly)
    {
        // The generic parameter accepts any type, so anything other than a LiteDatabase is
        // rejected here at runtime.
        if (db is not LiteDB.LiteDatabase liteDb)
        {
            throw new ArgumentException("LiteDbMigrator only supports LiteDB databases");
        }

        var options = new LiteDbMigrationOptions { Database = liteDb, Assemblies = [assembly] };

        var runner = new LiteDbMigrationRunner(
            options,
            logger);

        runner.Run();
    }
}
