/*
 * Rejects a partial notification update whose do-not-disturb value fails the validator. It returns
 * a validation error with null data before the update handler loads or saves anything; otherwise
 * control passes on unchanged.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Commands;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Validators;

public class PartiallyUpdateNotificationSettingsPipelineBehaviour(
    IDoNotDisturbValidator doNotDisturbValidator)
    : IPipelineBehavior<PartiallyUpdateNotificationSettingsCommand, ResponseResult<NotificationSettingsDto>>
{
    private const string DoNotDisturbIsNotValid = "Do not disturb parameter is not valid. Allowed values are 0, 1, 24";

    public Task<ResponseResult<NotificationSettingsDto>> Handle(PartiallyUpdateNotificationSettingsCommand request,
        RequestHandlerDelegate<ResponseResult<NotificationSettingsDto>> next,
        CancellationToken cancellationToken)
    {
        // The validator accepts a null or empty value, so a request that leaves do-not-disturb out
        // passes here; any other value must be one of the three listed in the message.
        if (!doNotDisturbValidator.IsValid(request.RequestDto))
            return Task.FromResult(
                ResponseResult.ValidationError<NotificationSettingsDto>(null, DoNotDisturbIsNotValid));

        return next();
    }
}
