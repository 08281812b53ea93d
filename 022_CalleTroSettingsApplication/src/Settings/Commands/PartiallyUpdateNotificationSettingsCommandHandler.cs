/*
 * Handles a partial update of the caller's notification settings. It loads the stored record for
 * the user, falls back to defaults when there is none, merges the request's fields into the
 * content, saves it, and broadcasts the result. The caller's identity comes from the shared
 * request base, so it must be set before Handle runs.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Extensions;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Shared;
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.Settings.Contracts.Requests;
using CalleTro.Settings.Domain.Enums;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Commands;

public class PartiallyUpdateNotificationSettingsCommand(PartialNotificationSettingsRequestDto requestDto)
    : SettingsRequestBase, IRequestWrapper<NotificationSettingsDto>
{
    public PartialNotificationSettingsRequestDto RequestDto { get; } = requestDto;
}

public class PartiallyUpdateNotificationSettingsCommandHandler(
    ISettingsRepository repository,
    ISettingsService service,
    ISettingsHubDispatcher hubDispatcher)
    : IHandlerWrapper<PartiallyUpdateNotificationSettingsCommand, NotificationSettingsDto>
{
    public async Task<ResponseResult<NotificationSettingsDto>> Handle(
        PartiallyUpdateNotificationSettingsCommand command,
        CancellationToken cancellationToken)
    {
        var notificationSettings =
            await repository.GetSettingsByUserAndType(command.UserIdentity.Name, ApplicationType.Notifications);

        // A user with no stored record gets default settings, so the partial merge below has a
        // full base to apply onto instead of null.
        notificationSettings ??= await service.GetDefaultNotificationsSettings(command.UserIdentity);

        notificationSettings.Content =
            service.PartiallyReplaceNotificationSettingsContent(command.RequestDto, notificationSettings.Content);

        // An Id of zero or less is treated as a record that was never stored, such as the defaults
        // from above, so it is inserted; a positive Id updates the existing row.
        if (notificationSettings.Id <= 0) await repository.InsertSettings(notificationSettings);
        else await repository.UpdateSettings(notificationSettings);

        var settingsContentDto = notificationSettings.Content.MapToNotificationSettingsDto();

        // The mapped DTO is broadcast through the hub dispatcher before that same DTO is returned
        // to the caller.
        await hubDispatcher.SendSettingsChangedMessageToAll(settingsContentDto);

        return ResponseResult.Ok(settingsContentDto);
    }
}
