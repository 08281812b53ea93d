/*
 * Converts stored JSON settings content and domain settings models into the DTOs returned to
 * callers, and merges incoming general-settings DTOs back into the domain model. The string
 * overloads deserialize with Newtonsoft.Json and then pass the result to the matching model
 * overload. If deserialization yields null, they substitute a new or default model, so callers
 * always get a DTO. The update handler feeds the merged content back through the string overload
 * of MapToGeneralSettingsDto before broadcasting it.
 */
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.Settings.Domain.Models;
using Newtonsoft.Json;

namespace CalleTro.Settings.Application.Extensions;

public static class SettingsExtensions
{
    /// <summary>
    /// A null result from the deserializer becomes an empty GeneralSettings, so callers never
    /// receive null.
    /// </summary>
    public static GeneralSettings DeserializeToGeneralSettings(this string content)
        => JsonConvert.DeserializeObject<GeneralSettings>(content) ?? new GeneralSettings();

    public static GeneralSettingsDto MapToGeneralSettingsDto(this string content)
        => (JsonConvert.DeserializeObject<GeneralSettings>(content) ?? new GeneralSettings()).MapToGeneralSettingsDto();

    public static GeneralSettingsDto MapToGeneralSettingsDto(this GeneralSettings settings)
    {
        // If the stored model has no Matomo block, a placeholder is built with tracking preferred
        // but not confirmed. Its user id comes from Guid.NewGuid, so it differs on every call
        // until a Matomo block is saved.
        var matomoSettingsDto = settings.MatomoSettings != null
            ? new MatomoSettingsDto
            {
                MatomoUserId = settings.MatomoSettings.MatomoUserId,
                SessionId = settings.MatomoSettings.SessionId,
                TrackingPreference = settings.MatomoSettings.TrackingPreference,
                IsTrackingConfirmed = settings.MatomoSettings.IsTrackingConfirmed
            }
            : new MatomoSettingsDto
            {
                MatomoUserId = Guid.NewGuid(),
                SessionId = settings.MatomoSettings?.SessionId,
                TrackingPreference = true,
                IsTrackingConfirmed = false
            };
        
        return new GeneralSettingsDto
        {
            CountryCode = settings.CountryCode,
            LanguageCode = settings.LanguageCode,
            TimeZoneId = settings.TimeZoneId,
            DateFormat = settings.DateFormat,
            MatomoSettings = matomoSettingsDto
        };
    }

    /// <summary>
    /// Mutates and returns the same settings instance. Any DTO field left null keeps the stored
    /// value, so a request with only LanguageCode set changes nothing else.
    /// </summary>
    public static GeneralSettings MapToGeneralSettings(this GeneralSettings settings, GeneralSettingsDto? requestDto)
    {
        if (requestDto == null)
        {
            return settings;
        }

        // The country code is stored lower-cased, so "DE" and "de" end up as the same stored
        // value.
        settings.CountryCode = requestDto.CountryCode?.ToLowerInvariant() ?? settings.CountryCode;
        settings.TimeZoneId = requestDto.TimeZoneId ?? settings.TimeZoneId;
        settings.LanguageCode = requestDto.LanguageCode ?? settings.LanguageCode;
        settings.DateFormat = requestDto.DateFormat ?? settings.DateFormat;
        
        if (requestDto.MatomoSettings != null)
        {
            // Created on demand so that the first Matomo update on settings without a Matomo block
            // has an object to write into.
            settings.MatomoSettings ??= new MatomoSettings();
            
            // These two fields are copied unconditionally, unlike the two below, which keep the
            // stored value when the request value is null.
            settings.MatomoSettings.MatomoUserId = requestDto.MatomoSettings.MatomoUserId;
            settings.MatomoSettings.TrackingPreference = requestDto.MatomoSettings.TrackingPreference;
            settings.MatomoSettings.IsTrackingConfirmed = requestDto.MatomoSettings.IsTrackingConfirmed ?? settings.MatomoSettings.IsTrackingConfirmed;
            settings.MatomoSettings.SessionId = requestDto.MatomoSettings.SessionId ?? settings.MatomoSettings.SessionId;
        }

        return settings;
    }

    public static GeneralSettings AddSessionId(this GeneralSettings settings, Guid sessionId)
    {
        // Creates the Matomo block if it is missing, then sets only its session id and leaves the
        // other Matomo fields untouched.
        settings.MatomoSettings ??= new MatomoSettings();
        
        settings.MatomoSettings.SessionId = sessionId;
        
        return settings;
    }

    public static NotificationSettingsDto MapToNotificationSettingsDto(this string content)
        => JsonConvert.DeserializeObject<NotificationSettings>(content)?.MapToNotificationSettingsDto() ?? NotificationSettings.GetDefault().MapToNotificationSettingsDto();

    public static NotificationSettingsDto MapToNotificationSettingsDto(this NotificationSettings settings)
    {
        return new NotificationSettingsDto
        {
            DoNotDisturbSettings = settings.MapToDoNotDisturbSettingsDto(),
            Warnings = settings.Warnings,
            NotificationPreview = settings.NotificationPreview,
            NotificationSounds = settings.NotificationSounds,
            PairingSuccess = settings.PairingSuccess,
            UpdateInformation = settings.UpdateInformation,
            DisableAllNotifications = settings.DisableAllNotifications,
            FirstWarningLevel = settings.FirstWarningLevel,
            SecondWarningLevel = settings.SecondWarningLevel,
            SecondWarningLevelEnabled = settings.SecondWarningLevelEnabled
        };
    }

    /// <summary>
    /// Flattens the three DoNotDisturb fields on the model into their own nested DTO.
    /// </summary>
    public static DoNotDisturbSettingsDto MapToDoNotDisturbSettingsDto(this NotificationSettings settings)
    {
        return new DoNotDisturbSettingsDto
        {
            IsActive = settings.DoNotDisturb,
            DateTo = settings.DoNotDisturbToDate,
            SelectedValue = settings.DoNotDisturbSelectedValue,
        };
    }

    public static ProfileSettingsDto MapToProfileSettingsDto(this string content)
        => JsonConvert.DeserializeObject<ProfileSettings>(content)?.MapToProfileSettingsDto() ?? ProfileSettings.GetDefaults().MapToProfileSettingsDto();

    public static ProfileSettingsDto MapToProfileSettingsDto(this ProfileSettings settings)
    {
        return new ProfileSettingsDto
        {
            ProfileImageUrl = settings.ProfileImageUrl,
            ProfileIconImageUrl = settings.ProfileIconImageUrl,
        };
    }
}
