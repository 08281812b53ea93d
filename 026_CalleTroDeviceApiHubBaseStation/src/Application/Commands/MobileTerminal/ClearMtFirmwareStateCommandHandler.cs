/*
 * Handles the clear-firmware-state command by passing its base station id to the mobile terminal
 * service. The service's task is returned unchanged, so success, failure and any exception come
 * straight from the service.
 */
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;

public class ClearMtFirmwareStateCommandHandler : IHandlerWrapper<ClearMtFirmwareStateCommand, bool>
{
    private readonly IMobileTerminalService _mobileTerminalService;

    public ClearMtFirmwareStateCommandHandler(IMobileTerminalService mobileTerminalService)
    {
        _mobileTerminalService = mobileTerminalService;
    }

    public Task<ResponseResult<bool>> Handle(ClearMtFirmwareStateCommand request, CancellationToken cancellationToken)
    {
        return _mobileTerminalService.ClearState(request.BaseStationId);
    }
}
