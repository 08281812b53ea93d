/*
 * Returns the caller's account details through MediatR. The request takes no input, and the
 * handler wraps the service result synchronously in a completed task.
 */
using CalleTro.Settings.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetAccountSettingsQuery : IRequestWrapper<AccountSettingsDto>;

public class GetAccountSettingsQueryHandler(IAccountSettingsService accountSettingsService) : IHandlerWrapper<GetAccountSettingsQuery, AccountSettingsDto>
{
    public Task<ResponseResult<AccountSettingsDto>> Handle(GetAccountSettingsQuery query,CancellationToken cancellationToken)
    {
        // The result is always Ok, even with no token, because the service then returns an empty
        // DTO.
        return Task.FromResult(BuildingBlocks.Contracts.Responses.ResponseResult.Ok(accountSettingsService.GetAccountSettings()));
    }
}
