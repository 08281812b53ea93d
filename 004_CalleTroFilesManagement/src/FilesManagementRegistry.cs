using CalleTro.FilesManagement.Helpers;
using CalleTro.FilesManagement.Interfaces;
using CalleTro.FilesManagement.Services;
using CalleTro.FilesManagement.Wrappers;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.FilesManagement;

/// <summary>
/// Registers all file related services and configurations.
/// </summary>
public static class FilesManagementRegistry
{
    /// <summary>
    /// Adds file management services to dependency injection.
    /// </summary>
    /// <param name="services">DI container</param>
    public static void RegisterFilesManagement(this IServiceCollection services)
    {
        services.AddKeyedScoped<IFileService, FileService<ISystemPathConfiguration>>("image");
        services.AddScoped<ISystemPathConfiguration, SystemPathConfiguration>();
        services.AddTransient<IPathWrapper, PathWrapper>();
        services.AddTransient<IDirectoryWrapper, DirectoryWrapper>();
        services.AddTransient<IFileWrapper, FileWrapper>();
        services.AddTransient<IFileStreamWrapper, FileStreamWrapper>();
    }
}
