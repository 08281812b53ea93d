using Microsoft.AspNetCore.Http;

namespace CalleTro.FilesManagement.Interfaces;

/// <summary>
/// Represents a wrapper to System.IO.FileStream.
/// </summary>
public interface IFileStreamWrapper
{
    /// <summary>
    /// Copies content from file to path.
    /// </summary>
    /// <param name="file">Source file from which content needs to be copies</param>
    /// <param name="filePath">Destination path to where content would be copied.</param>
    Task CopyToAsync(IFormFile file, string filePath);
}
