/*
 * Reads the caller's notification settings by user name and settings type and returns them as a
 * DTO. The query has no fields of its own and relies only on the identity set on the shared base.
 * Unlike the partial update command, nothing is stored here.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Extensions;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Shared;
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.Settings.Domain.Enums;
using CalleTro.Settings.Domain.Models;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetNotificationSettingsQuery : SettingsRequestBase,
    IRequestWrapper<NotificationSettingsDto>
{
}

public class GetNotificationSettingsQueryHandler(ISettingsRepository repository)
    : IHandlerWrapper<GetNotificationSettingsQuery, NotificationSettingsDto>
{
    public async Task<ResponseResult<NotificationSettingsDto>> Handle(GetNotificationSettingsQuery query,
        CancellationToken cancellationToken)
    {
        var settings = await repository.GetSettingsByUserAndType(query.UserIdentity.Name,
            ApplicationType.Notifications);

        // A user with no stored record gets the domain defaults mapped straight to a DTO, so the
        // result is a success in both branches.
        return ResponseResult.Ok(settings == null
            ? NotificationSettings.GetDefault().MapToNotificationSettingsDto()
            : settings.Content.MapToNotificationSettingsDto());
    }
}
