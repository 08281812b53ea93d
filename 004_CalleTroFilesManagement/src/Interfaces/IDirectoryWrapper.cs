namespace CalleTro.FilesManagement.Interfaces;

/// <summary>
/// Represents a wrapper to System.IO.Directory.
/// </summary>
public interface IDirectoryWrapper
{
    /// <summary>
    /// Checks and creates directory.
    /// </summary>
    /// <param name="pathToDirectory">The path to the directory which should be checked/created.</param>
    void CreateDirectoryIfNotExists(string pathToDirectory);
    
    /// <summary>
    /// Returns file name in specific directory.
    /// </summary>
    /// <param name="folderPath">Path to the directory.</param>
    /// <param name="searchPattern">Seach pattern to search by extensions</param>
    /// <returns>First file name with specific search pattern, otherwise <see cref="string.Empty"/></returns>
    string GetFileNameOrEmpty(string folderPath, string searchPattern);

    /// <summary>
    /// Checks if directory is present.
    /// </summary>
    /// <param name="pathToDirectory">The path to the directory which should be checked.</param>
    /// <returns>True if the directory exists, otherwise false.</returns>
    bool IsDirectoryExists(string pathToDirectory);
}
