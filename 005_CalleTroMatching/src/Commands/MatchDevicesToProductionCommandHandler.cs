/*
 * Starts matching of the listed devices to a production, but only after a small validation step.
 * If validation returns a response, that error is returned as a completed task and the matching
 * service is never called. Otherwise the service's task is returned directly.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Matching.Contracts.Interfaces;
using CalleTro.Matching.Contracts.Responses;
using MediatR;

namespace CalleTro.Matching.Commands;

public class MatchDevicesToProductionCommandHandler(IDeviceMatchingService deviceMatchingService) : IHandlerWrapper<MatchDevicesToProductionCommand, List<StartDeviceMatchingResponse>>
{
    private readonly IDeviceMatchingService _deviceMatchingService = deviceMatchingService;
    public Task<ResponseResult<List<StartDeviceMatchingResponse>>> Handle(MatchDevicesToProductionCommand request, CancellationToken cancellationToken)
    {
        var validationResult = ValidateMatchingRequest(request);
        if (validationResult is not null)
        {
            return Task.FromResult(validationResult);
        }

        return _deviceMatchingService.StartDeviceMatchingAsync(request.ProductionId, request.DeviceIds);
    }

    /// <summary>
    /// A null return means the command passed. Only two checks run: a null command, and a
    /// production id of zero or less (for example 0 or -5). DeviceIds is passed on as it is.
    /// </summary>
    private static ResponseResult<List<StartDeviceMatchingResponse>>? ValidateMatchingRequest(MatchDevicesToProductionCommand request)
    {
        if (request is null)
        {
            return ResponseResult.ValidationError<List<StartDeviceMatchingResponse>>("api_error_command_cannot_be_null");
        }

        if (request.ProductionId <= 0)
        {
            return ResponseResult.ValidationError<List<StartDeviceMatchingResponse>>("api_error_production_id_is_not_valid");
        }

        return null;
    }
}
