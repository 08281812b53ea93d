/*
 * Registers an uploaded firmware file and returns the id of its record. The handler checks that a
 * file is present, reduces the client-supplied name to a bare file name and requires the
 * configured extension. If a record with the same name already exists, it reuses that record
 * instead of storing the file again. New files are saved through the keyed "firmware" file service
 * into the configured folder. They are then recorded in the firmware repository as manually added.
 */
using System.IO;
using CalleTro.BuildingBlocks.Application.Wrappers;
using MediatR;
using Microsoft.AspNetCore.Http;
using CalleTro.FilesManagement.Interfaces;
using Microsoft.Extensions.Options;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Application.Settings;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace CalleTro.DeviceApiHub.Application.Firmware.Commands;

public class FirmwareFileUploadCommand : IRequestWrapper<int>
{
    public IFormFile? File { get; }

    public FirmwareFileUploadCommand(IFormFile? file)
    {
        File = file;
    }
}

public class FirmwareFileUploadCommandHandler : IHandlerWrapper<FirmwareFileUploadCommand, int>
{
    private readonly IFileService _fileService;
    private readonly IPathWrapper _pathWrapper;
    private readonly IErrorsFactory _errorsFactory;
    private readonly IOptions<FirmwareSettings> _folderSettings;
    private readonly IFirmwareRepository _firmwareRepository;

    public FirmwareFileUploadCommandHandler(
        [FromKeyedServices("firmware")] IFileService fileService, 
        IPathWrapper pathWrapper, 
        IErrorsFactory errorsFactory,
        IOptions<FirmwareSettings> folderSettings,
        IFirmwareRepository firmwareRepository)
    {
        _fileService = fileService;
        _pathWrapper = pathWrapper;
        _errorsFactory = errorsFactory;
        _folderSettings = folderSettings;
        _firmwareRepository = firmwareRepository;
    }

    public async Task<ResponseResult<int>> Handle(FirmwareFileUploadCommand request, CancellationToken cancellationToken)
    {
        if (request.File == null)
        {
            return ResponseResult.ValidationError<int>("api_error_file_is_empty");
        }

        // Backslashes become slashes first, so Path.GetFileName strips Windows-style directory
        // parts on any platform. For example, "C:\fw\v2.bin" becomes "C:/fw/v2.bin" and then
        // "v2.bin".
        var fileName = Path.GetFileName(request.File.FileName.Replace('\\', '/'));

        var extension = _pathWrapper.GetExtension(fileName);
        // Plain string inequality is ordinal and case-sensitive, so the extension from the path
        // wrapper must match the configured value exactly.
        if (string.IsNullOrEmpty(extension) || extension != _folderSettings?.Value?.Extension)
        {
            return _errorsFactory.FirmwareWrongExtension<int>(extension);
        }

        // Duplicates are detected by file name alone. A later upload with the same name returns
        // the existing id, and its content is never written.
        var firmwareFileInfo = await _firmwareRepository.GetFirmwareFileByFileName(fileName);
        if (firmwareFileInfo != null)
        {
            return ResponseResult.Ok(firmwareFileInfo.Id);
        }

        await _fileService.SaveFileAsync(request.File, _folderSettings?.Value?.FolderName, fileName);

        var fileInfo = new FirmwareFileInfoDto
        {  
            Filename = fileName,
            IsManually = true
        };

        var id = await _firmwareRepository.AddFirmwareFile(fileInfo);
        return ResponseResult.Ok(id);
    }
}
