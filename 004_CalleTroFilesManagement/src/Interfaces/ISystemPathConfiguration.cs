namespace CalleTro.FilesManagement.Interfaces;

/// <summary>
/// Path of the shared documents folder of the system.
/// </summary>
public interface ISystemPathConfiguration : IPathConfiguration
{
}
