/*
 * Sets up the data-access layer in the service collection and binds the DbSettings section to
 * DbConnectionString. Base station, production sync and certificate data each get a singleton
 * IDataBase<T> built by a factory. Each factory combines the DeviceApiHub keyed IDbFileHandler
 * with that type's singleton in-memory queue. It loads the stored collection, then starts the
 * provider's save loop in the background. The repositories are singletons that read and write
 * through these IDataBase<T> instances.
 */
using System.Security.Cryptography.X509Certificates;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Contracts.Applications;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.DataAccess.Adapters;
using CalleTro.DeviceApiHub.DataAccess.DataProviders;
using CalleTro.DeviceApiHub.DataAccess.Helpers;
using CalleTro.DeviceApiHub.DataAccess.Repository;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.State;
using CalleTro.FilesManagement.Interfaces;
using CalleTro.FilesManagement.Services;
using CalleTro.SSCv2.Interfaces;
using CalleTro.SSCv2Connector;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.IO.Abstractions;
using CalleTro.BuildingBlocks.Application.DataProviders;

using Microsoft.Extensions.DependencyInjection.Extensions;
using System.Net.Security;
using CalleTro.DeviceApiHub.DataAccess.Validators;


namespace CalleTro.DeviceApiHub.DataAccess;

public static class DataAccessRegistry
{
    public static void RegisterDataAccess(this IServiceCollection services, IConfiguration configuration)
    {
        // DeviceApiHubOptions and FirmwareFileOptions read DeviceApiHubDbLocation and
        // FirmwareFileDbLocation from this bound section through IOptions<DbConnectionString>.
        services.Configure<DbConnectionString>(configuration.GetSection(DbConnectionString.SectionName));
        services.AddSingleton<IDeviceCommunicationAdapter, DeviceCommunicationAdapter>();
        services.AddSingleton<IProductionContextRepository, ProductionContextRepository>();
        services.AddSingleton<ICertificateRepository, CertificateRepository>();
        services.AddSingleton<IDeviceApiHubRepository, DeviceApiHubRepository>();
        services.AddSingleton<IFirmwareRepository, FirmwareRepository>();

        services.AddSingleton<IDeviceApiHubOptions, DeviceApiHubOptions>();
        services.AddSingleton<IFirmwareFileOptions, FirmwareFileOptions>();
        

        services.AddTransient<IFileSystem, FileSystem>();
        // Keyed registration: consumers must ask for IFileService with the key "firmware", and
        // they get one instance per scope.
        services.AddKeyedScoped<IFileService, FileService<IAppDataPathConfiguration>>("firmware");

        // Keyed by ModuleDataBase.DeviceApiHub, and the three data provider factories below fetch
        // it with that same key.
        services.AddKeyedSingleton<IDbFileHandler, DbFileHandler<IDeviceApiHubOptions>>(ModuleDataBase.DeviceApiHub);


        services.AddScoped<IAppDataPathConfiguration, AppDataPathConfiguration>();


        // One queue per entity type, registered as a singleton so the provider built below and any
        // other consumer of that queue type share one instance.
        services.AddSingleton<IInMemoryDbQueue<DbMessage<BaseStationDto>>, InMemoryDbQueue<DbMessage<BaseStationDto>>>();
        services.AddSingleton<IInMemoryDbQueue<DbMessage<ProductionSync>>, InMemoryDbQueue<DbMessage<ProductionSync>>>();
        services.AddSingleton<IInMemoryDbQueue<DbMessage<Certificate>>, InMemoryDbQueue<DbMessage<Certificate>>>();

        // The factory runs once, when IDataBase<BaseStationDto> is first resolved, not when
        // services are registered, so the load and the save loop start on first use.
        services.AddSingleton<IDataBase<BaseStationDto>, BaseStationDataProvider>(sp =>
        {
            var dbFileHandler = sp.GetRequiredKeyedService<IDbFileHandler>(ModuleDataBase.DeviceApiHub);

            var queue = sp.GetRequiredService<IInMemoryDbQueue<DbMessage<BaseStationDto>>>();

            var concurrentDictionaryFactory = sp.GetRequiredService<BuildingBlocks.Application.Factories.IConcurrentDictionaryFactory>();

            var logger = sp.GetRequiredService<ILogger<BaseStationDataProvider>>();

            var baseStationProvider = new BaseStationDataProvider(queue, dbFileHandler, concurrentDictionaryFactory, logger);

            // Loading happens before the provider is returned, so the first repository call
            // already sees the stored base stations.
            baseStationProvider.LoadDataCollection();

            // The task is discarded, so the factory returns without waiting for SaveDataCollection
            // to finish.
            _ = Task.Run(async () => await baseStationProvider.SaveDataCollection());


            return baseStationProvider;
        });

        // Same build order as the base station provider, but this provider's constructor takes no
        // concurrent dictionary factory.
        services.AddSingleton<IDataBase<ProductionSync>, ProductionSyncDataProvider>(sp =>
        {
            var dbFileHandler = sp.GetRequiredKeyedService<IDbFileHandler>(ModuleDataBase.DeviceApiHub);

            var queue = sp.GetRequiredService<IInMemoryDbQueue<DbMessage<ProductionSync>>>();

            var logger = sp.GetRequiredService<ILogger<ProductionSyncDataProvider>>();

            var productionSyncProvider = new ProductionSyncDataProvider(queue, dbFileHandler, logger);

            productionSyncProvider.LoadDataCollection();

            _ = Task.Run(async () => await productionSyncProvider.SaveDataCollection());


            return productionSyncProvider;
        });

        // Same build order again, for the certificate store that CertificateRepository reads and
        // writes.
        services.AddSingleton<IDataBase<Certificate>, CertificateDataProvider>(sp =>
        {
            var dbFileHandler = sp.GetRequiredKeyedService<IDbFileHandler>(ModuleDataBase.DeviceApiHub);

            var queue = sp.GetRequiredService<IInMemoryDbQueue<DbMessage<Certificate>>>();

            var logger = sp.GetRequiredService<ILogger<CertificateDataProvider>>();

            var certificateProvider = new CertificateDataProvider(queue, dbFileHandler, logger);

            certificateProvider.LoadDataCollection();

            _ = Task.Run(async () => await certificateProvider.SaveDataCollection());


            return certificateProvider;

        });

        // Adds the SSCv2 connector services, passing the same configuration through.
        services.RegisterSSCv2Connector(configuration);
        services.AddTransient<IDbMigrator, LiteDbMigrator>();


        // Scoped, so each scope gets its own validator over the singleton certificate repository.
        services.AddScoped<ICertificateValidator, CertificateValidator>();
    }
}
