/*
 * Stores application settings in a LiteDB collection, opening a short-lived database for each call
 * on the path from ISettingsOptions. The injected migrator runs once, when the repository is
 * constructed. Each method works synchronously and wraps its result in a completed task.
 */
using LiteDB;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Domain.Entities;
using CalleTro.Settings.Domain.Enums;
using System.Threading.Tasks;

namespace CalleTro.Settings.DataAccess.Repository;

public class SettingsRepository : ISettingsRepository
{
    private readonly ISettingsOptions _settingsOptions;
    private readonly IDbMigrator _dbMigrator;

    public SettingsRepository(ISettingsOptions settingsOptions, IDbMigrator dbMigrator)
    {
        _settingsOptions = settingsOptions;
        _dbMigrator = dbMigrator;
        // Runs during construction, so migrations are applied before any read or write through
        // this instance.
        Migrate();
    }

    private void Migrate()
    {
        using var db = new LiteDatabase(_settingsOptions.GetConnectionString());
        _dbMigrator.Migrate(db);
    }

    public Task<ApplicationSettings?> GetSettingsByUserAndType(string userIdentity, ApplicationType applicationType)
    {
        using var db = new LiteDatabase(_settingsOptions.GetConnectionString());

        // FindOne returns the first matching document, or null when the user has no settings for
        // that application type.
        var settings = db.GetCollection<ApplicationSettings>()
            ?.FindOne(x => x.UserIdentity == userIdentity && x.ApplicationType == applicationType);

        return Task.FromResult(settings);
    }

    public Task<ApplicationSettings> InsertSettings(ApplicationSettings settings)
    {
        using var db = new LiteDatabase(_settingsOptions.GetConnectionString());

        var col = db.GetCollection<ApplicationSettings>();
        _ = col.Insert(settings);

        // EnsureIndex leaves an existing index in place, so repeating it on every write after the
        // first adds no new index.
        _ = col.EnsureIndex(x => x.UserIdentity);

        return Task.FromResult(settings);
    }

    public Task<ApplicationSettings?> UpdateSettings(ApplicationSettings settings)
    {
        using var db = new LiteDatabase(_settingsOptions.GetConnectionString());

        var col = db.GetCollection<ApplicationSettings>();
        var updated = col.Update(settings);

        _ = col.EnsureIndex(x => x.UserIdentity);

        // Update returns false when no stored document has this settings' id, and the caller then
        // receives null.
        return Task.FromResult<ApplicationSettings?>(updated ? settings : null);
    }
}
