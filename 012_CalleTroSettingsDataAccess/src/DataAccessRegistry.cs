/*
 * Registers the settings storage services for dependency injection. The connection-string provider
 * and the repository are shared singletons, and the migrator is created fresh on each resolve. The
 * configured section that holds the database file location is bound to the options the provider
 * reads.
 */
using CalleTro.BuildingBlocks.Application.DataProviders;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.DataAccess.Repository;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.Settings.DataAccess;

public static class DataAccessRegistry
{
    /// <summary>
    /// Registers all data access related services with the IoC container.
    /// </summary>
    public static void RegisterDataAccess(this IServiceCollection services)
    {
        services.AddSingleton<ISettingsOptions, SettingsOptions>();
        // The repository migrates in its constructor, so as a singleton it migrates once, when it
        // is first resolved.
        services.AddSingleton<ISettingsRepository, SettingsRepository>();
        services.AddTransient<IDbMigrator, LiteDbMigrator>();

    }

    public static void RegisterHttpClient(this IServiceCollection services, IConfiguration configuration)
    {
        services.Configure<DbConnectionString>(configuration.GetSection(DbConnectionString.SectionName));
    }
}
