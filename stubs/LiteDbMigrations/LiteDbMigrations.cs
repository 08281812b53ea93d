// Stand-in for the LiteDbMigrations package, which no registry here serves. It holds only the
// members the back end calls, and really runs the migrations: every DatabaseMigration marked with a
// MigrationAttribute in the given assemblies whose version is above the database's UserVersion, in
// version order, then stores the highest version as the new UserVersion.
using System.Reflection;
using LiteDB;
using Microsoft.Extensions.Logging;

namespace LiteDbMigrations;

public abstract class DatabaseMigration
{
    public abstract void Up(ILiteDatabase db);

    public abstract void Down(ILiteDatabase db);
}

[AttributeUsage(AttributeTargets.Class)]
public class MigrationAttribute(int version) : Attribute
{
    public int Version { get; } = version;

    public string Description { get; set; } = string.Empty;
}

public class LiteDbMigrationOptions
{
    public ILiteDatabase Database { get; set; } = null!;

    public Assembly[] Assemblies { get; set; } = [];
}

public class LiteDbMigrationRunner(LiteDbMigrationOptions options, ILogger<LiteDbMigrationRunner> logger)
{
    public void Run()
    {
        var database = options.Database;
        var migrations = options.Assemblies
            .SelectMany(assembly => assembly.GetTypes())
            .Where(type => type.IsSubclassOf(typeof(DatabaseMigration)) && !type.IsAbstract)
            .Select(type => (Type: type, Attribute: type.GetCustomAttribute<MigrationAttribute>()))
            .Where(x => x.Attribute != null && x.Attribute.Version > database.UserVersion)
            .OrderBy(x => x.Attribute!.Version);

        foreach (var (type, attribute) in migrations)
        {
            logger.LogInformation("Applying migration {Version} {Description}", attribute!.Version, attribute.Description);
            ((DatabaseMigration)Activator.CreateInstance(type)!).Up(database);
            database.UserVersion = attribute.Version;
        }
    }
}
