/*
 * Sends a matching action to the device matching service method that fits its type: push
 * configuration, pull configuration or skip device. Each of these gets the same device id, process
 * UID and production id, and its response is returned without change.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Matching.Contracts.Interfaces;
using CalleTro.Matching.Contracts.Requests;
using MediatR;

namespace CalleTro.Matching.Commands;

public class MatchingActionCommandHandler(IDeviceMatchingService deviceMatchingService) : IHandlerWrapper<MatchingActionCommand, bool>
{
    public async Task<ResponseResult<bool>> Handle(MatchingActionCommand request, CancellationToken cancellationToken)
    {
        switch (request.ActionType)
        {
            case MatchingActionType.PushConfiguration:
                return await deviceMatchingService.PushConfiguration(request.DeviceId, request.ProcessUid, request.ProductionId);
            case MatchingActionType.PullConfiguration:
                return await deviceMatchingService.PullConfiguration(request.DeviceId, request.ProcessUid, request.ProductionId);
            case MatchingActionType.SkipDeviceMatching:
                return await deviceMatchingService.SkipDevice(request.DeviceId, request.ProcessUid, request.ProductionId);
            // Any value outside the three handled ones, such as an undefined value cast to the
            // enum, returns a validation error without calling the service.
            default:
                return ResponseResult.ValidationError<bool>("api_error_invalid_matching_action_type");
        }
    }
}
