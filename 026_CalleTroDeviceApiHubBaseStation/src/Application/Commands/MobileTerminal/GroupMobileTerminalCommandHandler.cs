/*
 * Handles the grouping command by passing its base station id and grouping request, untouched, to
 * the mobile terminal service. No checks happen here, so a null request reaches the service as it
 * is, and the service's task is returned without await.
 */
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;

public class GroupMobileTerminalCommandHandler:IHandlerWrapper<GroupMobileTerminalsCommand,bool>
{
    private readonly IMobileTerminalService _mobileTerminalService;
    public GroupMobileTerminalCommandHandler(IMobileTerminalService mobileTerminalService)
    {
        _mobileTerminalService = mobileTerminalService;
    }

    public Task<ResponseResult<bool>> Handle(GroupMobileTerminalsCommand request, CancellationToken cancellationToken)
    {
        return _mobileTerminalService.GroupMobileTerminals(request.BaseStationId, request.Request);
    }
}
