/*
 * Writes an uploaded form file to a path on disk.
 */
using CalleTro.FilesManagement.Interfaces;
using Microsoft.AspNetCore.Http;

namespace CalleTro.FilesManagement.Wrappers;

/// <inheritdoc />
public class FileStreamWrapper : IFileStreamWrapper
{
    /// <inheritdoc />
    public async Task CopyToAsync(IFormFile file, string filePath)
    {
        // FileMode.Create overwrites an existing file. The stream is disposed after the copy,
        // which closes the file.
        await using Stream fileStream = new FileStream(filePath, FileMode.Create);
        await file.CopyToAsync(fileStream);
    }
}
