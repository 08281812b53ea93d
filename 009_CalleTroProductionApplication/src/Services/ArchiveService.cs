/*
 * Reads and deletes archived productions by id. Both operations build the same path from the
 * user's application-data folder, the configuration folder name, the configured archive location,
 * and the id followed by FileExtension.Json. When the file is missing, both answer NotFound with
 * the same error key.
 */
using System.IO.Abstractions;
using System.Text.Json;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Production.Application.Dtos;
using CalleTro.Production.Application.ExternalServices;
using CalleTro.Production.Application.FileExtensions;
using CalleTro.Production.Application.Interfaces;
using CalleTro.Production.Application.Repositories;
using Microsoft.Extensions.Options;

namespace CalleTro.Production.Application.Services;

/// <summary>
/// The production archive: one file "{id}.json" per archived production, holding an
/// <see cref="ArchiveObjectDto"/>, in the archive folder of the application's configuration folder.
/// </summary>
public class ArchiveService : IArchiveService
{
    private const string ArchiveNotFound = "api_error_archive_was_not_found";

    private readonly IFileSystem _fileSystem;
    private readonly IOptions<AppSettings> _appSettings;

    public ArchiveService(IFileSystem fileSystem, IOptions<AppSettings> appSettings)
    {
        _fileSystem = fileSystem;
        _appSettings = appSettings;
    }

    public async Task<ResponseResult<ArchiveObjectDto>> GetById(int id)
    {
        var path = GetArchivePath(id);
        if (!_fileSystem.File.Exists(path))
            return ResponseResult.NotFound<ArchiveObjectDto>(ArchiveNotFound);

        // A file containing the JSON literal null deserializes to null and is reported as not
        // found, while malformed JSON makes Deserialize throw instead.
        var archive = JsonSerializer.Deserialize<ArchiveObjectDto>(await _fileSystem.File.ReadAllTextAsync(path));
        if (archive == null)
            return ResponseResult.NotFound<ArchiveObjectDto>(ArchiveNotFound);

        return ResponseResult.Ok(archive);
    }

    /// <summary>
    /// Does its work synchronously and returns a completed task; on success the deleted id is
    /// returned.
    /// </summary>
    public Task<ResponseResult<int>> DeleteFromArchive(int id)
    {
        var path = GetArchivePath(id);
        if (!_fileSystem.File.Exists(path))
            return Task.FromResult(ResponseResult.NotFound<int>(ArchiveNotFound));

        _fileSystem.File.Delete(path);
        return Task.FromResult(ResponseResult.Ok(id));
    }

    private string GetArchivePath(int id)
    {
        // The base folder comes from Environment, not IFileSystem. An absolute ArchiveLocation
        // replaces the earlier parts, as Path.Combine does.
        return _fileSystem.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            DbConnectionString.ConfigDirectoryName, _appSettings.Value.ArchiveLocation, id + FileExtension.Json);
    }
}
