namespace CalleTro.FilesManagement.Interfaces;

/// <summary>
/// Represents a wrapper to System.IO.Path.
/// </summary>
public interface IPathWrapper
{
    /// <summary>
    /// Returns extension of file
    /// </summary>
    /// <param name="path">File name</param>
    /// <returns>File Extension</returns>
    string GetExtension(string path);

    /// <summary>
    /// Combine both paths.
    /// </summary>
    /// <param name="path1">Source path</param>
    /// <param name="path2">Path to be combined.</param>
    /// <returns>Path combined.</returns>
    string Combine(string path1, string path2);
    /// <summary>
    /// Combine both paths.
    /// </summary>
    /// <param name="path1">Source path</param>
    /// <param name="path2">Path to be combined.</param>
    /// <param name="path3">Third param which needs to be combined to paths.</param>
    /// <returns>Path combined.</returns>
    string Combine(string path1, string path2, string path3);
}
