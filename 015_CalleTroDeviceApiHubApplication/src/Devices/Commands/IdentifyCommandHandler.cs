/*
 * Handles IdentifyCommand by asking the base station service to turn identification mode on for
 * the request's DeviceId, using a DeviceIdentificationUpdate built with true.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Application.Devices.Commands;


public class IdentifyCommandHandler : IHandlerWrapper<IdentifyCommand, bool>
{
    private readonly IBaseStationService _baseStationService;
    
    public IdentifyCommandHandler(IBaseStationService baseStationService)
    {
        _baseStationService = baseStationService;
    }

    public async Task<ResponseResult<bool>> Handle(IdentifyCommand request, CancellationToken cancellationToken)
    {
        // The service's ResponseResult is returned unchanged, so its errors and data pass straight
        // to the caller.
        return await _baseStationService.SetIdentificationMode(request.DeviceId, new DeviceIdentificationUpdate(true));
    }
}
