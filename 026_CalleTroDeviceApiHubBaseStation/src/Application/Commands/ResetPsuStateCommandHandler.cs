/*
 * Handles the PSU reset command by awaiting the base station service's ResetPsuState for the
 * command's id and returning its result. No other work or checks happen here.
 */
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands;

public class ResetPsuStateCommandHandler : IHandlerWrapper<ResetPsuStateCommand, bool>
{
    private readonly IBaseStationService _baseStationService;

    public ResetPsuStateCommandHandler(IBaseStationService baseStationService)
    {
        _baseStationService = baseStationService;
    }

    public async Task<ResponseResult<bool>> Handle(ResetPsuStateCommand request, CancellationToken cancellationToken)
    {
        return await _baseStationService.ResetPsuState(request.BaseStationId);
    }
}
