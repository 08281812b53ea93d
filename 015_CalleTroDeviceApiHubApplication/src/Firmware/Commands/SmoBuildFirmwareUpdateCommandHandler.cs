/*
 * Handles the request by finding the SMO firmware file beside the entry assembly, reading its
 * bytes and sending them with the request's IP through the device communication adapter. The file
 * name is built from settings as name plus extension. A missing directory or file returns a
 * not-found error without contacting the device.
 */
using System.Reflection;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Settings;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.FilesManagement.Interfaces;
using Microsoft.Extensions.Options;

namespace CalleTro.DeviceApiHub.Application.Firmware.Commands;

public class SmoBuildFirmwareUpdateCommandHandler : IHandlerWrapper<SmoBuildFirmwareUpdateCommand, bool>
{
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly IErrorsFactory _errorsFactory;
    private readonly IOptions<FirmwareSettings> _folderSettings;
    private readonly IFileWrapper _fileWrapper;

    public SmoBuildFirmwareUpdateCommandHandler(IOptions<FirmwareSettings> folderSettings,
        IFileWrapper fileWrapper, IErrorsFactory errorsFactory,
        IDeviceCommunicationAdapter deviceCommunicationAdapter)
    {
        _folderSettings = folderSettings;
        _fileWrapper = fileWrapper;
        _errorsFactory = errorsFactory;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
    }

    public async Task<ResponseResult<bool>> Handle(SmoBuildFirmwareUpdateCommand request,
        CancellationToken cancellationToken)
    {
        // assemblyPath is null when there is no entry assembly or when GetDirectoryName gets a
        // null or root path.
        var assemblyPath = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location);
        var smoFileName = _folderSettings.Value.SmoUpdateFirmwareFileName + _folderSettings.Value.Extension;
        // With no directory, the error can only name the bare file.
        if (assemblyPath == null) return _errorsFactory.SmoBuildFirmwareFileWasNotFound<bool>(smoFileName);
        var fullFilePath = Path.Combine(assemblyPath, smoFileName);
        // Here the error carries the full path that was checked.
        if (!_fileWrapper.Exists(fullFilePath)) return _errorsFactory.SmoBuildFirmwareFileWasNotFound<bool>(fullFilePath);
        var firmwareFileBytes = await _fileWrapper.ReadAllBytesAsync(fullFilePath, cancellationToken);

        // The adapter's result is returned unchanged.
        return await _deviceCommunicationAdapter.FirmwareUpdate(request.Ip, firmwareFileBytes);
    }
}
