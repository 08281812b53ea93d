/*
 * Registers the base station module with the dependency injection container as one extension call
 * made at startup. First it adds MediatR pipeline behaviors, each closed over a single command and
 * its response type, so they run only around that command's handler. Then it maps the module's
 * service interfaces to their implementations with scoped, singleton or transient lifetimes.
 */
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Shared.Factories;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;
using CalleTro.DeviceApiHub.BaseStation.Application.Pipelines.AudioChannel;
using CalleTro.DeviceApiHub.BaseStation.Application.Pipelines;
using CalleTro.DeviceApiHub.BaseStation.Application.Pipelines.MobileTerminal;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.BaseStation.HealthCheck;
using CalleTro.DeviceApiHub.BaseStation.Application.Commands.Device;

namespace CalleTro.DeviceApiHub.BaseStation
{
    public static class BaseStationRegistry
    {
        /// <summary>
        /// Uses Add rather than TryAdd, so calling it twice appends duplicate registrations: single
        /// resolves get the last one, and the pipeline behaviors would then run twice per command.
        /// </summary>
        public static void RegisterBaseStation(this IServiceCollection services)
        {
            // MediatR applies a behavior only when both generic arguments match the handler's
            // request and ResponseResult type, so changing a command's result type means changing
            // its line here too.
            services.AddTransient<MediatR.IPipelineBehavior<UpdateDefaultAudioInputInterfaceCommand, BuildingBlocks.Contracts.Responses.ResponseResult<bool>>, DefaultAudioInputInterfaceUpdateValidationPipelineBehavior>();
            services.AddTransient<MediatR.IPipelineBehavior<UpdateAudioOutputCommand, BuildingBlocks.Contracts.Responses.ResponseResult<bool>>, AudioOutputUpdateValidationPipelineBehavior>();
            services.AddTransient<MediatR.IPipelineBehavior<PairMobileTerminalCommand, BuildingBlocks.Contracts.Responses.ResponseResult<int>>, PairValidationPipelineBehaviour>();
            services.AddTransient<MediatR.IPipelineBehavior<UpdateMobileTerminalCommand, BuildingBlocks.Contracts.Responses.ResponseResult<MobileTerminalDto>>, UpdateMobileTerminalValidationBehaviour>();
            services.AddTransient<MediatR.IPipelineBehavior<DeleteBaseStationByIdCommand, BuildingBlocks.Contracts.Responses.ResponseResult<bool>>, DeleteBaseStationByIdPipelineBehaviour>();

            services.AddScoped<IBaseStationService, BaseStationService>();
            // Both strategies are registered under their concrete classes with no interface, so
            // consumers must request the class itself.
            services.AddScoped<BaseStationPushConfigurationStrategy>();
            services.AddScoped<BaseStationPullConfigurationStrategy>();
            services.AddScoped<BaseStationConfigurationStrategyFactory>();
            services.AddScoped<IAddBaseStationToProductionService, AddBaseStationToProductionService>();
            services.AddScoped<IMobileTerminalService, MobileTerminalService>();
            services.AddScoped<IAntennaPortService, AntennaPortService>();
            // One instance lives for the whole app; a singleton must not depend on the scoped
            // services registered here, or it would hold one scope's instance indefinitely.
            services.AddSingleton<IAudioLinkService, AudioLinkService>();
            services.AddScoped<IAudioChannelService, AudioChannelService>();
            services.AddScoped<INetworkAdapterService, NetworkAdapterService>();
            services.AddScoped<IErrorsFactory, ErrorsFactory>();
            services.AddScoped<IDeviceSiteService, DeviceSiteService>();
            services.AddScoped<IRfChannelService, RfChannelService>();
            services.AddScoped<IAudioInterfaceService, AudioInterfaceService>();
            services.AddSingleton<IBaseStationSseManager, BaseStationSseManager>();
            services.AddSingleton<IHealthCheckProvider, HealthCheckProvider>();
            // Qualified with Managers because a bare DeviceApiHub inside this namespace resolves
            // to the CalleTro.DeviceApiHub namespace, not the class.
            services.AddScoped<IDeviceApiHub, Managers.DeviceApiHub>();
            // Transient: every resolve builds a fresh instance.
            services.AddTransient<IRfScanHelpers, RfScanHelpers>();
            services.AddTransient<IOrphanedAudioLinksService, OrphanedAudioLinksService>();
        }
    }
}
