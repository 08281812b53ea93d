/*
 * Moves a device to the SyncFailed production state by passing its id and error code to the
 * production context service. The boolean that comes back is always wrapped in Ok, so a false
 * result still reaches the caller as a successful response.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using MediatR;

namespace CalleTro.Matching.Commands;

public class ChangeDeviceToSyncFailedCommandHandler(IProductionContextService productionContextService) : IHandlerWrapper<ChangeDeviceToSyncFailedCommand, bool>
{
    public async Task<ResponseResult<bool>> Handle(ChangeDeviceToSyncFailedCommand request, CancellationToken cancellationToken)
    {
        return ResponseResult.Ok(await productionContextService.ChangeDeviceState(request.DeviceId, DeviceStateInProduction.SyncFailed, request.ErrorCode));
    }
}
