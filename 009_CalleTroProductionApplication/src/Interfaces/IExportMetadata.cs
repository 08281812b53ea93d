/*
 * Export metadata: a SHA-256 string, a version and the metadata of each included file.
 */
namespace CalleTro.Production.Application.Interfaces;

public interface IExportMetaData
{
    string Sha256 { get; }
    string Version { get; }
    
    List<IFileMetaData> Files { get; }
}
