using System.IO.Abstractions;
using CalleTro.FilesManagement.Interfaces;

namespace CalleTro.FilesManagement.Wrappers;

/// <inheritdoc />
public class FileWrapper(IFileSystem fileSystem) : IFileWrapper
{
    /// <inheritdoc />
    public async Task WriteAllBytesAsync(string path, byte[] bytes, CancellationToken cancellationToken = default) =>
        await fileSystem.File.WriteAllBytesAsync(path, bytes, cancellationToken);

    /// <inheritdoc />
    public void DeleteFile(string path) => fileSystem.File.Delete(path);

    /// <inheritdoc />
    public bool Exists(string path) => fileSystem.File.Exists(path);

    /// <inheritdoc />
    public Task<byte[]> ReadAllBytesAsync(string path, CancellationToken cancellationToken) =>
        fileSystem.File.ReadAllBytesAsync(path, cancellationToken);
}
