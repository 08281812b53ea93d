/*
 * Registers the production application's services. One StageProductionRepository singleton is
 * exposed under both its repository and view interfaces. The IDataBase<StageProduction> factory
 * loads the stored productions into memory and starts a background loop that drains the shared
 * write queue into the database file. Because that registration is a singleton, the loading and
 * the loop start happen once, when it is first resolved.
 */
using System.IO.Abstractions;
using CalleTro.BuildingBlocks.Application.DataProviders;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Applications;
using CalleTro.Production.Application.DataProviders;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Application.Repositories;
using CalleTro.Production.Application.Services;
using CalleTro.Production.Application.Validators;
using CalleTro.Production.Shared.Contracts;
using CalleTro.Production.Shared.Entities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CalleTro.Production.Application;

public static class ApplicationRegistry
{
    public static void RegisterApplication(this IServiceCollection services)
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(ApplicationRegistry).Assembly));

        services.AddScoped<IProductionService, ProductionService>();
        services.AddScoped<IProductionNameValidator, ProductionNameValidator>();
        services.AddScoped<IArchiveService, ArchiveService>();

        services.AddSingleton<StageProductionRepository>();
        // Both interfaces resolve the one concrete singleton, so writers and readers share its
        // state; mapping each interface to the type directly would create two separate instances.
        services.AddSingleton<IStageProductionRepository>(sp => sp.GetRequiredService<StageProductionRepository>());
        services.AddSingleton<IStageProductionView>(sp => sp.GetRequiredService<StageProductionRepository>());

        services.AddSingleton<IProductionOption, ProductionOption>();
        services.AddTransient<IFileSystem, FileSystem>();
        services.AddTransient<IDbMigrator, LiteDbMigrator>();
        // Registered under the key ModuleDataBase.Production, the same key
        // StageProductionDataProvider requests for its file handler.
        services.AddKeyedSingleton<IDbFileHandler, DbFileHandler<IProductionOption>>(ModuleDataBase.Production);
        services.AddSingleton<IInMemoryDbQueue<DbMessage<StageProduction>>, InMemoryDbQueue<DbMessage<StageProduction>>>();
        services.AddSingleton<IDataBase<StageProduction>>(sp =>
        {
            var provider = new StageProductionDataProvider(
                sp.GetRequiredService<IInMemoryDbQueue<DbMessage<StageProduction>>>(),
                sp.GetRequiredKeyedService<IDbFileHandler>(ModuleDataBase.Production),
                sp.GetRequiredService<ILogger<StageProductionDataProvider>>());

            // Loading runs synchronously inside the factory, so the first caller waits until the
            // whole file has been read into memory.
            provider.LoadDataCollection();

            // The save loop is started without being awaited and keeps running until the queue's
            // WaitToReadAsync returns false.
            _ = Task.Run(async () => await provider.SaveDataCollection());

            return provider;
        });
    }
}
