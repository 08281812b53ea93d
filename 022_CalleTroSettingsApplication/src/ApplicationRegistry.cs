/*
 * Registers the application layer in the dependency injection container. Validators, wrappers and
 * the request-specific pipeline behaviours are scoped or transient, and the settings services are
 * transient. MediatR handlers are found by scanning this assembly. One open generic behaviour
 * applies to every request, while each closed behaviour applies only to its exact request and
 * response pair. Call this before the service provider is built, because registrations added after
 * that are not seen.
 */
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Pipelines;
using CalleTro.Settings.Application.Settings.Queries;
using CalleTro.Settings.Application.Settings.Services;
using CalleTro.Settings.Application.Settings.Validators;
using CalleTro.Settings.Application.Wrappers;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.Settings.Application;

public static class ApplicationRegistry
{
    public static void RegisterApplication(this IServiceCollection services)
    {
        // Scoped validators give one instance per request scope, and that instance is shared by
        // every service resolved in the same scope.
        services.AddScoped<ILanguageValidator, LanguageValidator>();
        services.AddScoped<ITimeZoneValidator, TimeZoneValidator>();
        services.AddScoped<ICountryValidator, CountryValidator>();
        services.AddScoped<IDateTimeFormatValidator, DateTimeFormatValidator>();

        // These wrappers and shared helpers hide static or library calls behind interfaces, and
        // GeneralSettingsService and SettingsService resolve them.
        services.AddScoped<IFileSizeValidator, FileSizeValidator>();
        services.AddScoped<ITimeZonesWrapper, TimeZonesWrapper>();
        services.AddScoped<IDateTimeFormats, Settings.Shared.DateTimeFormats>();
        services.AddScoped<ICultureInfoWrapper, Settings.Shared.CultureInfoWrapper>();

        // The open generic form closes over every request and response type, so this behaviour
        // wraps every MediatR request, including queries.
        services.AddScoped(typeof(MediatR.IPipelineBehavior<,>), typeof(UserClaimsPipelineBehaviour<,>));
        // A closed registration must name the request and its exact response type, or MediatR
        // never resolves it for that request.
        services.AddScoped(typeof(MediatR.IPipelineBehavior<Settings.Commands.UpdateGeneralSettingsCommand, BuildingBlocks.Contracts.Responses.ResponseResult<Contracts.Dtos.GeneralSettingsDto>>), typeof(UpdateGeneralSettingsCommandPipelineBehaviour));
        services.AddScoped(typeof(MediatR.IPipelineBehavior<Settings.Commands.PartiallyUpdateNotificationSettingsCommand, BuildingBlocks.Contracts.Responses.ResponseResult<Contracts.Dtos.NotificationSettingsDto>>), typeof(PartiallyUpdateNotificationSettingsPipelineBehaviour));
        // The response type here is List while the time-zone query uses IEnumerable, so each must
        // match what its own request declares.
        services.AddTransient(typeof(MediatR.IPipelineBehavior<GetCountriesQuery, BuildingBlocks.Contracts.Responses.ResponseResult<System.Collections.Generic.List<Contracts.Dtos.DisplayItemDto>>>), typeof(GetCountriesQueryPipelineBehaviour));
        services.AddTransient(typeof(MediatR.IPipelineBehavior<GetTimeZonesQuery, BuildingBlocks.Contracts.Responses.ResponseResult<System.Collections.Generic.IEnumerable<Contracts.Dtos.DisplayItemDto>>>), typeof(GetTimeZonesQueryPipelineBehaviour));

        //Common mediatR services
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(System.Reflection.Assembly.GetExecutingAssembly()));

        //Services
        services.AddTransient<IDateTimeFormatService, DateTimeFormatService>();
        // These are transient, but they depend on scoped wrappers and validators, so they must be
        // resolved inside a scope.
        services.AddTransient<ISettingsService, SettingsService>();
        services.AddTransient<IAccountSettingsService, AccountSettingsService>();
        services.AddTransient<IGeneralSettingsService, GeneralSettingsService>();
        services.AddTransient<IProfileSettingsService, ProfileSettingsService>();

        //Singletons
        services.AddSingleton<IDoNotDisturbValidator, DoNotDisturbValidator>();
        // As a singleton, the Guid is generated once per process, and every scope and every
        // transient GeneralSettingsService sees the same value.
        services.AddSingleton<Settings.Shared.ApplicationInstanceId>();
    }
}
