namespace CalleTro.FilesManagement.Interfaces;

/// <summary>
/// Path of the current user.
/// </summary>
public interface IPathConfiguration
{
    /// <summary>
    /// Gets the path.
    /// </summary>
    string GetPath();
}
