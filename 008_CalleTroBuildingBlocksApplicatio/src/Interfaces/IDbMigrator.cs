/*
 * Runs migrations on a database from an implicit or given assembly.
 */
using System.Reflection;

namespace CalleTro.BuildingBlocks.Application.Interfaces;

public interface IDbMigrator
{
    void Migrate<TDatabase>(TDatabase db);

    void Migrate<TDatabase>(TDatabase db, Assembly assembly);
}
