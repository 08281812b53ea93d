/*
 * Closes a connection that was opened for a mismatch firmware update, addressed by IP address
 * rather than by base station id. The handler runs synchronously and wraps the service's
 * CloseConnection result in an Ok response. A false result therefore still arrives as a successful
 * response carrying false.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using MediatR;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;

namespace CalleTro.DeviceApiHub.Application.Firmware.Commands;

public class MismatchFirmwareCloseConnectionCommand : IRequestWrapper<bool>
{
    public string IpAddress { get; }    

    public MismatchFirmwareCloseConnectionCommand(string ipAddress)
    {
        IpAddress = ipAddress;
    }
}

public class MismatchFirmwareCloseConnectionCommandHandler : IHandlerWrapper<MismatchFirmwareCloseConnectionCommand, bool>
{
    private readonly IMismatchFirmwareUpdateConnectionService _mismatchFirmwareUpdateConnectionService;

    public MismatchFirmwareCloseConnectionCommandHandler(IMismatchFirmwareUpdateConnectionService mismatchFirmwareUpdateConnectionService)
    {
        _mismatchFirmwareUpdateConnectionService = mismatchFirmwareUpdateConnectionService;
    }

    public Task<ResponseResult<bool>> Handle(MismatchFirmwareCloseConnectionCommand request, CancellationToken cancellationToken)
    {
        // This is the same service that MismatchFirmwareUpdateCommandHandler uses to open the
        // connection and to close it after a failed update.
        var result = _mismatchFirmwareUpdateConnectionService.CloseConnection(request.IpAddress);
        return Task.FromResult(ResponseResult.Ok(result));
    }
}
