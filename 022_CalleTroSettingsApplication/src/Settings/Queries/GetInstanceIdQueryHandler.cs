/*
 * Answers the instance id query by converting the injected object's InstanceId to a string and
 * wrapping it in a success result; this handler has no failure path.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Settings.Shared;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetInstanceIdQueryHandler(ApplicationInstanceId applicationInstanceId)
    : IHandlerWrapper<GetInstanceIdQuery, string>
{
    public Task<ResponseResult<string>> Handle(GetInstanceIdQuery query, CancellationToken cancellationToken)
    {
        return Task.FromResult(ResponseResult.Ok(applicationInstanceId.InstanceId.ToString()));
    }
}
