/*
 * Wires the application layer into the dependency injection container through one extension method
 * that the host calls with its configuration. Lifetimes are chosen per service: singletons for
 * components that hold shared state, such as the base station cache and the connection-lost
 * tracker; scoped for the firmware update and audio link info services; and transient for most
 * server-sent-event handlers. It then hands off to the base station, auth and licensing,
 * persistence, usage mark, shared and files management registrations. It also binds three settings
 * classes to configuration sections and registers MediatR handlers found in loaded assemblies
 * whose names start with CalleTro.DeviceApiHub.
 */
using CalleTro.DeviceApiHub.Application.Cache;
using CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers;
using CalleTro.DeviceApiHub.Application.Devices.SseEventHandlers.Notifications;
using CalleTro.DeviceApiHub.Application.Devices.Validators;
using CalleTro.DeviceApiHub.Application.Factories;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Application.Services;
using CalleTro.DeviceApiHub.Application.Settings;
using CalleTro.DeviceApiHub.AuthAndLicensing;
using CalleTro.DeviceApiHub.BaseStation;
using CalleTro.DeviceApiHub.BaseStation.Application.Interfaces;
using CalleTro.DeviceApiHub.BaseStation.Application.Services;
using CalleTro.DeviceApiHub.BaseStation.Factories;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Shared;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces.Validators;
using CalleTro.DeviceApiHub.UsageMark;
using CalleTro.FilesManagement;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.DeviceApiHub.Application;

public static class ApplicationRegistry
{
    /// <summary>
    /// Must run before the service provider is built, because registrations added after that have
    /// no effect. When changing a lifetime below, keep in mind that a singleton holding a scoped
    /// service keeps that one instance for the whole application life.
    /// </summary>
    public static void RegisterApplication(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddTransient<IIpAddressValidator, IpAddressValidator>();

        services.AddSingleton<INotificationFactory, NotificationFactory>();
        services.AddTransient<IBaseStationFactory, BaseStationFactory>();

        services.AddSingleton<IRfScanService, RfScanService>();
        services.AddSingleton<IRfScanCalculatorService, RfScanCalculatorService>();
        
        services.AddSingleton<INotificationService, NotificationService>();
        // Scoped services live for one DI scope, so singletons should not take them directly
        // through their constructors without creating a scope.
        services.AddScoped<IFirmwareUpdateService, FirmwareUpdateService>();
        services.AddScoped<IMismatchFirmwareUpdateConnectionService, MismatchFirmwareUpdateConnectionService>();
        services.AddScoped<IAudioLinkInfoService, AudioLinkInfoService>();

        services.AddSingleton<IDeviceEventsNotificationSender, DeviceEventsNotificationSender>();
        services.AddSingleton<IBaseStationCache, BaseStationCache>();
        services.AddSingleton<ISseMessageProcessor, SseMessageProcessor>();
        services.AddSingleton<IDeviceConnectionHandler, DeviceConnectionHandler>();
        // Singleton because ConnectionLostChecker keeps per-base-station notification flags in a
        // ConcurrentDictionary. A transient or scoped instance would start with an empty map, and
        // IsConnectionLostSent would then report every station as already notified.
        services.AddSingleton<IConnectionLostChecker, ConnectionLostChecker>();

        services.AddTransient<IMobileTerminalSseEventHandler, MobileTerminalSseEventHandler>();
        services.AddTransient<IPairableMobileTerminalSseEventHandler, PairableMobileTerminalSseEventHandler>();
        services.AddTransient<IAudioLinkSseEventHandler, AudioLinkSseEventHandler>();
        // Unlike the neighbouring handlers, the audio level handler is a singleton, so one
        // instance serves every resolution.
        services.AddSingleton<IAudioLevelSseEventHandler, AudioLevelSseEventHandler>();
        services.AddTransient<IAudioInputSseEventHandler, AudioInputSseEventHandler>();
        services.AddTransient<IDevicePairingSseEventHandler, DevicePairingSseEventHandler>();
        services.AddTransient<IAudioOutputSseEventHandler, AudioOutputSseEventHandler>();
        services.AddTransient<IFirmwareUpdateSseEventHandler, FirmwareUpdateSseEventHandler>();
        services.AddTransient<IMtFirmwareUpdateSseEventHandler, MtFirmwareUpdateSseEventHandler>();
        services.AddTransient<IDeviceIdentifyingSseEventHandler, DeviceIdentifyingSseEventHandler>();
        services.AddTransient<INetworkAdapterSseEventHandler, NetworkAdapterSseEventHandler>();
        services.AddTransient<IDeviceSiteSseEventHandler, DeviceSiteSseEventHandler>();
        services.AddTransient<IRfChannelSseEventHandler, RfChannelSseEventHandler>();
        services.AddTransient<IAntennaPortSseEventHandler, AntennaPortSseEventHandler>();
        services.AddTransient<IAudioInterfaceMadi1SseEventHandler, AudioInterfaceMadi1SseEventHandler>();
        services.AddTransient<IAudioInterfaceMadi1ClockSseEventHandler, AudioInterfaceMadi1ClockSseEventHandler>();
        services.AddTransient<IAudioInterfaceMadi2SseEventHandler, AudioInterfaceMadi2SseEventHandler>();
        services.AddTransient<IAudioInterfaceMadi2ClockSseEventHandler, AudioInterfaceMadi2ClockSseEventHandler>();
        services.AddTransient<IAudioInterfaceWordClockSseEventHandler, AudioInterfaceWordClockSseEventHandler>();
        services.AddTransient<IAudioInterfaceWordClockClockSseEventHandler, AudioInterfaceWordClockClockSseEventHandler>();
        services.AddTransient<IAudioInterfaceNetworkSseEventHandler, AudioInterfaceNetworkSseEventHandler>();
        services.AddTransient<IAudioInterfaceNetworkClockSseEventHandler, AudioInterfaceNetworkClockSseEventHandler>();
        services.AddTransient<IFrequencyScanSseEventHandler, FrequencyScanSseEventHandler>();
        services.AddTransient<IFanErrorStateSseEventHandler, FanErrorStateSseEventHandler>();
        services.AddTransient<ITemperatureStateSseEventHandler, TemperatureStateSseEventHandler>();
        services.AddTransient<IPowerSupplyStateSseEventHandler, PowerSupplyStateSseEventHandler>();
        services.AddTransient<IRfRestrictionsSseEventHandler, RfRestrictionsSseEventHandler>();
        services.AddTransient<IPendingActionSseEventHandler, PendingActionSseEventHandler>();
        services.AddTransient<IFrequencyScanConfigSseEventHandler, FrequencyScanConfigSseEventHandler>();
        services.AddTransient<ILicenseEntitlementSseEventHandler, LicenseEntitlementSseEventHandler>();
        // The base station state interface is served by OverallDeviceStateSseEventHandler, whose
        // name differs from the interface.
        services.AddTransient<IBaseStationStateSseEventHandler, OverallDeviceStateSseEventHandler>();
        services.AddTransient<IUsageMarkSseEventHandler, UsageMarkSseEventHandler>();
        
        services.AddTransient<IMobileDeviceNotificationsService, MobileDeviceNotificationsService>();
        
        services.RegisterBaseStation();
        services.RegisterAuthAndLicensingServices();
        services.AddPersistency(configuration);
        services.AddScoped<IAuthenticationStateProcessorService, AuthenticationStateProcessorService>();
        services.RegisterUsageMarkServices(configuration);

        // Options are bound when first resolved, and keys missing from the section keep the
        // property defaults; with no AudioLevelPipelineSettings section, DownSampleRateInMs stays
        // 150.
        services.AddOptions<AudioLevelPipelineSettings>().Bind(configuration.GetSection(AudioLevelPipelineSettings.Section));
        services.AddOptions<DeviceEventsPipelineSettings>().Bind(configuration.GetSection(DeviceEventsPipelineSettings.Section));

        // Reads the FolderSettings section, as set by FirmwareSettings.SectionName, not a section
        // named after the class.
        services.Configure<FirmwareSettings>(configuration.GetSection(FirmwareSettings.SectionName));

        // GetAssemblies returns only assemblies already loaded at this moment, so a matching
        // assembly that is not yet loaded contributes no handlers; a null assembly name counts as
        // no match.
        var commandAssemblies = AppDomain.CurrentDomain.GetAssemblies()
            .Where(x => x.GetName().Name?.StartsWith("CalleTro.DeviceApiHub") ?? false).ToArray();
        
        // MediatR scans these assemblies for request and notification handlers and registers them.
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(commandAssemblies));
        
        services.RegisterShared(configuration);
        services.RegisterFilesManagement();
    }
}
