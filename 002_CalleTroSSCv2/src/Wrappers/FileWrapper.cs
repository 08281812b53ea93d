namespace CalleTro.SSCv2.Wrappers;

using System.IO;

/// <summary>
/// Wrapper for the File class to facilitate unit testing by allowing the File class to be mocked.
/// </summary>
internal class FileWrapper : IFileWrapper
{
    /// <inheritdoc />
    public Stream OpenRead(string filePath)
    {
        return File.OpenRead(filePath);
    }
}
