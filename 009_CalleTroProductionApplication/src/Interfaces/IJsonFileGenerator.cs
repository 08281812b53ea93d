/*
 * Writes entries into an open ZipArchive. One entry holds the production data as JSON, and its
 * file metadata is returned. The other is a manifest built from export metadata.
 */
using System.IO.Compression;
using CalleTro.Production.Application.Dtos;

namespace CalleTro.Production.Application.Interfaces
{
    public interface IJsonFileGenerator
    {
        Task<IFileMetaData> AddDataJsonToArchiveFile(ZipArchive archive, StageProductionDto stageProduction);
        Task AddManifestToArchiveFile(ZipArchive archive, IExportMetaData metaData);
    }
}
