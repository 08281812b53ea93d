namespace CalleTro.FilesManagement.Interfaces;

/// <summary>
/// Path of the application data folder of the current user.
/// </summary>
public interface IAppDataPathConfiguration : IPathConfiguration
{
}
