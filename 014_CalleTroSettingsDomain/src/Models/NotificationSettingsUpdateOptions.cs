/*
 * Partial-change request for NotificationSettings.Update: each null member leaves the matching
 * setting as it is, and each non-null one replaces it.
 */
namespace CalleTro.Settings.Domain.Models;

public record NotificationSettingsUpdateOptions(bool? DoNotDisturb,
    string? DoNotDisturbSelectedValue,
    bool? NotificationSounds,
    bool? NotificationPreview,
    bool? DisableAllNotifications,
    bool? Warnings,
    bool? PairingSuccess,
    bool? UpdateInformation,
    int? FirstWarningLevel,
    int? SecondWarningLevel,
    bool? SecondWarningLevelEnabled);
