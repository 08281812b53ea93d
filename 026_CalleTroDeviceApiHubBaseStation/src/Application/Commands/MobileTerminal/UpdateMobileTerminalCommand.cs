/*
 * Applies an update to one mobile terminal on a base station and returns the updated terminal as a
 * MobileTerminalDto. The command keeps the base station id in its base request and stores the
 * terminal id and the update request. The handler passes all three to UpdateMobileTerminal.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;

public class UpdateMobileTerminalCommand : DeviceApiBaseRequest, IRequestWrapper<MobileTerminalDto>
{
    public int MobileTerminalId { get; }

    /// <summary>
    /// The service receives this same object, with no mapping or check in this handler.
    /// </summary>
    public MobileTerminalUpdateRequest MobileTerminalUpdate { get; }

    public UpdateMobileTerminalCommand(int baseStationId, int mobileTerminalId, MobileTerminalUpdateRequest mobileTerminalUpdate) : base(baseStationId)
    {
        MobileTerminalId = mobileTerminalId;
        MobileTerminalUpdate = mobileTerminalUpdate;
    }
}

public class UpdateMobileTerminalCommandHandler : IHandlerWrapper<UpdateMobileTerminalCommand, MobileTerminalDto>
{
    private readonly IMobileTerminalService _mobileTerminalService;

    public UpdateMobileTerminalCommandHandler(IMobileTerminalService mobileTerminalService)
    {
        _mobileTerminalService = mobileTerminalService;
    }

    public Task<ResponseResult<MobileTerminalDto>> Handle(UpdateMobileTerminalCommand request, CancellationToken cancellationToken)
    {
        return _mobileTerminalService.UpdateMobileTerminal(request.BaseStationId, request.MobileTerminalId, request.MobileTerminalUpdate);
    }
}
