/*
 * Wires the notification history into dependency injection: binds the DbSettings configuration
 * section to DbConnectionString, registers the options and repository as singletons, scans this
 * assembly for MediatR handlers, and adds the LiteDB migrator that the repository runs when it is
 * first created.
 */
using CalleTro.BuildingBlocks.Application.DataProviders;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.NotificationHub.Core.Repositories;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace CalleTro.NotificationHub.Core;

public static class ApplicationRegistry
{
    public static void RegisterApplication(this IServiceCollection services, IConfiguration configuration)
    {
        services.Configure<DbConnectionString>(configuration.GetSection(DbConnectionString.SectionName));
        services.AddSingleton<INotificationOptions, NotificationOptions>();
        services.AddSingleton<INotificationRepository, NotificationRepository>();

        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(Assembly.GetExecutingAssembly()));
        services.AddTransient<IDbMigrator, LiteDbMigrator>();
    }
}
