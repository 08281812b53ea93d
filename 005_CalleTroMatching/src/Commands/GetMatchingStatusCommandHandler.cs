/*
 * Hands the command's process GUID list straight to the device matching service and returns that
 * service's task unchanged. It does no validation here, so an empty list reaches the service
 * exactly as it was given.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Matching.Contracts.Interfaces;
using CalleTro.Matching.Contracts.Responses;
using MediatR;

namespace CalleTro.Matching.Commands;

public class GetMatchingStatusCommandHandler(IDeviceMatchingService deviceMatchingService) : IHandlerWrapper<GetMatchingStatusCommand, List<MatchingStateResponse>>
{
    private readonly IDeviceMatchingService _deviceMatchingService = deviceMatchingService;
    public Task<ResponseResult<List<MatchingStateResponse>>> Handle(GetMatchingStatusCommand request, CancellationToken cancellationToken)
    {
        return _deviceMatchingService.GetMatchingStatus(request.ProcessesUids);
    }
}
