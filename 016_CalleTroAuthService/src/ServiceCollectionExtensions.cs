/*
 * Registers the auth service and its settings binding in one chainable call.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;

namespace CalleTro.Auth.Service;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection ConfigureAuthServices(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddTransient<IAuthService, AuthService>();
        // This name must match the one AuthService passes to CreateClient, or it gets an
        // unconfigured client.
        services.AddHttpClient("AuthServer");
        services.Configure<AuthServerSettings>(configuration.GetSection(AuthServerSettings.SectionName));

        return services;
    }
}
