/*
 * Validates the do-not-disturb part of a partial notification settings request.
 */
using CalleTro.Settings.Contracts.Requests;

namespace CalleTro.Settings.Application.Interfaces;

public interface IDoNotDisturbValidator
{
    bool IsValid(PartialNotificationSettingsRequestDto request);
}
