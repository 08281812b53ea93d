using CalleTro.FilesManagement.Interfaces;

namespace CalleTro.FilesManagement.Wrappers;

/// <inheritdoc />
public class PathWrapper : IPathWrapper
{
    /// <inheritdoc />
    public string GetExtension(string path) => Path.GetExtension(path);

    /// <inheritdoc />
    public string Combine(string path1, string path2) => Path.Combine(path1, path2);

    /// <inheritdoc />
    public string Combine(string path1, string path2, string path3) => Path.Combine(path1, path2, path3);
}
