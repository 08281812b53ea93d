/*
 * Turns a firmware file id into the file's bytes on disk. The repository supplies the file record,
 * and the path is built from the app data root, the configured firmware folder and the stored file
 * name. The file is read only if it exists. Every failure along the way returns the same not-found
 * error for the id.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Application.Settings;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.FilesManagement.Interfaces;
using Microsoft.Extensions.Options;

namespace CalleTro.DeviceApiHub.Application.Services;

public class FirmwareUpdateService : IFirmwareUpdateService
{
    private readonly IFirmwareRepository _firmwareRepository;
    private readonly IAppDataPathConfiguration _appDataPath;
    private readonly IOptions<FirmwareSettings> _folderSettings;
    private readonly IFileWrapper _fileWrapper;
    private readonly IErrorsFactory _errorsFactory;

    public FirmwareUpdateService(IFirmwareRepository firmwareRepository,
        IAppDataPathConfiguration appDataPath,
        IOptions<FirmwareSettings> folderSettings, IErrorsFactory errorsFactory,
        IFileWrapper fileWrapper)
    {
        _firmwareRepository = firmwareRepository;
        _appDataPath = appDataPath;
        _folderSettings = folderSettings;
        _errorsFactory = errorsFactory;
        _fileWrapper = fileWrapper;
    }

    /// <summary>
    /// A missing record, a blank folder setting, a blank stored filename and a missing file all
    /// return FirmwareFileWasNotFound, so callers cannot tell these cases apart.
    /// </summary>
    public async Task<ResponseResult<byte[]>> GetFirmwareFileBytes(int firmwareFileId,
        CancellationToken cancellationToken)
    {
        var firmwareFileInfoDto = await _firmwareRepository.GetFirmwareFile(firmwareFileId);
        if (firmwareFileInfoDto == null)
        {
            return _errorsFactory.FirmwareFileWasNotFound<byte[]>(firmwareFileId);
        }

        if (string.IsNullOrWhiteSpace(_folderSettings.Value.FolderName) || string.IsNullOrWhiteSpace(firmwareFileInfoDto.Filename))
        {
            return _errorsFactory.FirmwareFileWasNotFound<byte[]>(firmwareFileId);
        }

        // For example, a root of "/data", a folder of "fw" and a filename of "a.bin" give
        // "/data/fw/a.bin".
        var filePath = Path.Combine(_appDataPath.GetPath(), _folderSettings.Value.FolderName, firmwareFileInfoDto.Filename);

        if (!_fileWrapper.Exists(filePath))
        {
            return _errorsFactory.FirmwareFileWasNotFound<byte[]>(firmwareFileId);
        }

        // The cancellation token is passed only to the file read, not to the repository lookup.
        var fileBytes = await _fileWrapper.ReadAllBytesAsync(filePath, cancellationToken);

        return ResponseResult.Ok(fileBytes);
    }
}
