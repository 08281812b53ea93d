/*
 * Registers Swagger generation for the production module. It sets up one API document and a
 * bearer-token header scheme so the generated description shows token login, and it returns the
 * collection for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OpenApi.Models;

namespace CalleTro.Production.Api.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddProductionSwagger(this IServiceCollection services)
    {
        services.AddSwaggerGen(c =>
        {
            // The document name v1-production is the key that Swashbuckle uses in the path of the
            // generated JSON.
            c.SwaggerDoc("v1-production", new OpenApiInfo { Title = "StageProduction", Version = "v1" });

            // The scheme is registered under the key Bearer-production and reads the token from
            // the Authorization request header.
            c.AddSecurityDefinition("Bearer-production", new OpenApiSecurityScheme
            {
                Name = "Authorization",
                Type = SecuritySchemeType.ApiKey,
                Scheme = "Bearer",
                BearerFormat = "JWT",
                In = ParameterLocation.Header,
                Description = "JWT Authorization header using the Bearer scheme. " +
                              "\r\n\r\n Enter your token in the text input below." +
                              "\r\n\r\nExample: \"12345abcdef\"",
            });

            // Each requirement pairs a scheme reference, looked up by its Id, with a list of
            // scopes. That list is empty because bearer tokens carry no OpenAPI scopes.
            c.AddSecurityRequirement(new OpenApiSecurityRequirement
            {
                {
                    new OpenApiSecurityScheme
                    {
                        Reference = new OpenApiReference
                        {
                            Type = ReferenceType.SecurityScheme,
                            Id = "Bearer-production",
                        },
                    },
                    Array.Empty<string>()
                },
            });
        });

        return services;
    }
}
