/*
 * Updates firmware on a device reached only by IP address, with no base station lookup. The
 * handler first fetches the firmware bytes, then opens a dedicated connection through the mismatch
 * connection service and sends the bytes through the communication adapter. It closes that
 * connection only when the update reports an error. After a successful update the connection stays
 * open until MismatchFirmwareCloseConnectionCommand closes it.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using MediatR;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.Application.Firmware.Commands;

public class MismatchFirmwareUpdateCommand : IRequestWrapper<bool>
{
    public string IpAddress { get; }    
    public int FirmwareFileId { get; }

    public MismatchFirmwareUpdateCommand(string ipAddress, int firmwareFileId)
    {
        IpAddress = ipAddress;
        FirmwareFileId = firmwareFileId;
    }
}

public class MismatchFirmwareUpdateCommandHandler : IHandlerWrapper<MismatchFirmwareUpdateCommand, bool>
{
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly IFirmwareUpdateService _firmwareUpdateService;
    private readonly IMismatchFirmwareUpdateConnectionService _mismatchFirmwareUpdateConnectionService;

    public MismatchFirmwareUpdateCommandHandler(
        IDeviceCommunicationAdapter deviceCommunicationAdapter,
        IFirmwareUpdateService firmwareUpdateService,
        IMismatchFirmwareUpdateConnectionService mismatchFirmwareUpdateConnectionService)
    {
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _firmwareUpdateService = firmwareUpdateService;
        _mismatchFirmwareUpdateConnectionService = mismatchFirmwareUpdateConnectionService;
    }

    public async Task<ResponseResult<bool>> Handle(MismatchFirmwareUpdateCommand request, CancellationToken cancellationToken)
    {
        var fileBytes = await _firmwareUpdateService.GetFirmwareFileBytes(request.FirmwareFileId, cancellationToken);
        // This check runs before any connection is opened, so a failed file lookup returns without
        // touching the device. A null payload also maps to a response with false as data.
        if (fileBytes.ErrorType != ErrorType.None || fileBytes.Data == null)
        {
            return ResponseResult.MapResponse(fileBytes.ErrorType, fileBytes.Message, fileBytes.HttpError, false);
        }   
        
        await _mismatchFirmwareUpdateConnectionService.EstablishConnectionForUpdate(request.IpAddress, cancellationToken);

        var result = await _deviceCommunicationAdapter.FirmwareUpdate(request.IpAddress, fileBytes.Data);
        // Any ErrorType other than None counts as failure here. The adapter's result, success or
        // not, is returned unchanged.
        if (result.ErrorType != ErrorType.None)
        {
            _mismatchFirmwareUpdateConnectionService.CloseConnection(request.IpAddress);
        }
        
        return result;
    }
}
