namespace CalleTro.DeviceApiHub.AuthAndLicensing;

using System.Runtime.InteropServices;
using CalleTro.BuildingBlocks.Application.DataProviders;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.DeviceApiHub.AuthAndLicensing.Interfaces;
using CalleTro.DeviceApiHub.AuthAndLicensing.Repository;
using CalleTro.DeviceApiHub.AuthAndLicensing.Services;
using CalleTro.DeviceApiHub.Shared.Factories;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

/// <summary>
/// Provides extension methods for registering authentication, licensing, and
/// persistence-related services into the application's <see cref="IServiceCollection"/>.
/// </summary>
public static class AuthAndLicensingRegistry
{
    /// <summary>
    /// Registers authentication, encryption, credential, license, and supporting
    /// device services into the dependency injection container.
    /// <para>
    /// The encryption service implementation is selected based on the host operating
    /// system: <see cref="DataProtectionApiService"/> is registered on Windows and
    /// <see cref="AesEncryptionService"/> is registered on every other system (macOS, Linux).
    /// </para>
    /// <para>
    /// Primary services such as <see cref="IEncryptionService"/> and
    /// <see cref="IAuthenticationService"/> are registered with <c>Singleton</c> lifetime,
    /// while connection-sensitive and operation-specific services like
    /// <see cref="ICredentialService"/>, <see cref="ILicenseService"/>, and
    /// <see cref="ISmoBuildService"/> are registered as <c>Transient</c> to ensure fresh
    /// instances per use.
    /// </para>
    /// </summary>
    /// <param name="services">The service collection to which the services are added.</param>
    /// <example>
    /// Typical usage:
    /// <code>
    /// var services = new ServiceCollection();
    /// services.RegisterAuthAndLicensingServices();
    /// var provider = services.BuildServiceProvider();
    /// var authService = provider.GetRequiredService&lt;IAuthenticationService&gt;();
    /// </code>
    /// </example>
    public static void RegisterAuthAndLicensingServices(this IServiceCollection services)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            services.AddSingleton<IEncryptionService, DataProtectionApiService>();
        }
        else
        {
            services.AddSingleton<IEncryptionService, AesEncryptionService>();
        }

        services.AddSingleton<IAuthenticationService, AuthenticationService>();
        services.AddTransient<ICredentialService, CredentialService>();
        services.AddTransient<ILicenseService, LicenseService>();
        services.AddTransient<IErrorsFactory, ErrorsFactory>();
        services.AddTransient<ISmoBuildService, SmoBuildService>();
        services.AddTransient<IFirmwareMismatchService, FirmwareMismatchService>();
    }

    /// <summary>
    /// Registers persistence-related dependencies, including database migration and
    /// credential repository services.
    /// <para>
    /// This method binds database configuration settings from the
    /// "DbSettings" section of <see cref="IConfiguration"/> and registers
    /// components responsible for initializing and storing credential data.
    /// </para>
    /// <para>
    /// Registered services:
    /// <list type="bullet">
    /// <item><description>
    /// <see cref="ICredentialOption"/> → <see cref="CredentialOption"/> (Singleton)
    /// </description></item>
    /// <item><description>
    /// <see cref="ICredentialRepository"/> → <see cref="CredentialRepository"/> (Singleton)
    /// </description></item>
    /// <item><description>
    /// <see cref="IDbMigrator"/> → <see cref="LiteDbMigrator"/> (Transient)
    /// </description></item>
    /// </list>
    /// </para>
    /// </summary>
    /// <param name="services">The service collection to register persistence components into.</param>
    /// <param name="configuration">The application configuration used to bind database options.</param>
    public static void AddPersistency(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton<ICredentialOption, CredentialOption>();
        services.AddSingleton<ICredentialRepository, CredentialRepository>();

        services.Configure<DbConnectionString>(configuration.GetSection("DbSettings"));

        services.AddTransient<IDbMigrator, LiteDbMigrator>();
    }
}
