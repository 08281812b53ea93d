/*
 * Implements IPathWrapper by forwarding directory-name lookups unchanged to Path.GetDirectoryName.
 */
namespace CalleTro.SSCv2.Wrappers;

using System.IO;

/// <inheritdoc />
internal class PathWrapper : IPathWrapper
{
    /// <inheritdoc />
    public string? GetDirectoryName(string? path)
    {
        return Path.GetDirectoryName(path);
    }
}
