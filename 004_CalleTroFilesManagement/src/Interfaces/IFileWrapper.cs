/*
 * Declares whole-file write, read, delete and existence operations, which FileWrapper implements
 * over an injected IFileSystem.
 */
namespace CalleTro.FilesManagement.Interfaces;

/// <summary>
/// Represents a wrapper to System.IO.File.
/// </summary>
public interface IFileWrapper
{
    Task WriteAllBytesAsync(string path, byte[] bytes, CancellationToken cancellationToken = default);
    void DeleteFile(string path);
    bool Exists(string path);
    Task<byte[]> ReadAllBytesAsync(string path, CancellationToken cancellationToken);
}
