/*
 * Tells the mobile terminal service that a terminal has been removed from a production, naming
 * both the base station and the terminal. The handler forwards the two ids to RemoveMobileTerminal
 * and returns its bool result.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;

public class MobileTerminalRemovedFromProductionCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }

    public int MobileTerminalId { get; }

    /// <summary>
    /// The base station id comes first and the terminal id second. Both are ints, so swapping them
    /// still compiles and is not caught here.
    /// </summary>
    public MobileTerminalRemovedFromProductionCommand(int baseStationId, int mobileTerminalId)
    {
        BaseStationId = baseStationId;
        MobileTerminalId = mobileTerminalId;
    }
}

public class MobileTerminalRemovedFromProductionCommandHandler : IHandlerWrapper<MobileTerminalRemovedFromProductionCommand, bool>
{
    private readonly IMobileTerminalService _mobileTerminalService;

    public MobileTerminalRemovedFromProductionCommandHandler(IMobileTerminalService mobileTerminalService)
    {
        _mobileTerminalService = mobileTerminalService;
    }

    public async Task<ResponseResult<bool>> Handle(MobileTerminalRemovedFromProductionCommand request, CancellationToken cancellationToken)
    {
        return await _mobileTerminalService.RemoveMobileTerminal(request.BaseStationId, request.MobileTerminalId);
    }
}
