/*
 * Supplies DbFileHandler's database path, connection string and optional migration-source type.
 */
namespace CalleTro.BuildingBlocks.Application.DataProviders;

public interface IDatabaseOptions
{
    Type InitialMigrationType { get; }

    string GetConnectionString();

    string GetDatabasePath();
}
