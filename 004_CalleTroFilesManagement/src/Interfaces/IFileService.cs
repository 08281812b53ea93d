using Microsoft.AspNetCore.Http;

namespace CalleTro.FilesManagement.Interfaces;

/// <summary>
/// Service handling all file management required.
/// </summary>
public interface IFileService
{
    /// <summary>
    /// Saves the uploaded file.
    /// </summary>
    /// <param name="file">File data which needs to be saved.</param>
    /// <param name="folderName">Name of the folder, /xyz/folder/test.png</param>
    /// <param name="fileName">Name of the file without extension, /path/abc.png</param>
    /// <param name="fileExtension">Extension appended to the file name; when empty, the extension of the file name is used.</param>
    Task<string> SaveFileAsync(IFormFile file, string folderName, string fileName, string fileExtension = "");

    /// <summary>
    /// Deletes the file at the specified path.
    /// </summary>
    /// <param name="path">Path to the file.</param>
    Task<bool> DeleteFileAsync(string path);

    /// <summary>
    /// Gets physical file path.
    /// </summary>
    /// <param name="folder">Path to folder.</param>
    /// <param name="fileName">Name of the file without extension.</param>
    /// <returns>Absolute path for file stored.</returns>
    Task<string> GetAbsoluteFilePathAsync(string folder, string fileName);

    /// <summary>
    /// Gets relative file path.
    /// </summary>
    /// <param name="folderName">Name of the folder, /xyz/folder/test.png</param>
    /// <param name="fileName">Name of the file without extension, /path/abc.png</param>
    /// <returns>Relative file path containing folder, file name and extension.</returns>
    Task<string> GetRelativeFilePathAsync(string folderName, string fileName);
    
    /// <summary>
    /// Checks if directory exists.
    /// </summary>
    /// <param name="folderName">Folder by which user needs to check.</param>
    /// <returns>True if directory exits, otherwise false.</returns>
    Task<bool> IsDirectoryExists(string folderName);
}
