/*
 * Name, SHA-256 string and size of one file in an export.
 */
namespace CalleTro.Production.Application.Interfaces;

public interface IFileMetaData
{
    public string Name { get; }
    public string Sha256 { get; }
    public long Size { get; }
}
