/*
 * Implements the directory operations over an injected IFileSystem, so the calls go through that
 * abstraction instead of the static System.IO types.
 */
using System.IO.Abstractions;
using CalleTro.FilesManagement.Interfaces;

namespace CalleTro.FilesManagement.Wrappers;

/// <inheritdoc />
public class DirectoryWrapper(IFileSystem fileSystem) : IDirectoryWrapper
{
    /// <inheritdoc />
    public void CreateDirectoryIfNotExists(string pathToDirectory)
    {
        if (!fileSystem.Directory.Exists(pathToDirectory))
        {
            fileSystem.Directory.CreateDirectory(pathToDirectory);
        }
    }

    /// <inheritdoc />
    public string GetFileNameOrEmpty(string folderPath, string searchPattern)
    {
        var files = fileSystem.Directory.GetFiles(folderPath, searchPattern);
        // GetFiles returns full paths, and only the file name of the first entry is kept. When
        // several files match, the first one depends on the listing order.
        return files.Length == 0 ? string.Empty : fileSystem.Path.GetFileName(files[0]);
    }

    /// <inheritdoc />
    public bool IsDirectoryExists(string pathToDirectory) => fileSystem.Directory.Exists(pathToDirectory);
}
