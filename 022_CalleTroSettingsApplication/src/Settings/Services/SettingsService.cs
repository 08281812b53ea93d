/*
 * Creates and updates notification settings and lists translated countries. A partial update
 * deserializes the current JSON and falls back to defaults when it yields null. It then builds
 * update options from the request, and the result of Update is serialized as the new content.
 * Country names come from the time-zone wrapper and are turned into display items.
 */
using CalleTro.Settings.Application.Wrappers;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.Settings.Contracts.Requests;
using CalleTro.Settings.Domain.Entities;
using CalleTro.Settings.Domain.Enums;
using CalleTro.Settings.Domain.Models;
using Newtonsoft.Json;

namespace CalleTro.Settings.Application.Settings.Services;

public class SettingsService(ITimeZonesWrapper timeZonesWrapper) : ISettingsService
{
    /// <summary>
    /// This builds the same kind of record as the other default builders, but with
    /// NotificationSettings defaults as content.
    /// </summary>
    public Task<ApplicationSettings> GetDefaultNotificationsSettings(UserIdentity userIdentity)
    {
        var settings = new ApplicationSettings
        {
            ApplicationType = Domain.Enums.ApplicationType.NotificationSettings,
            Content = JsonConvert.SerializeObject(Domain.Models.NotificationSettings.GetDefault()),
            CreateDate = BuildingBlocks.Application.Wrappers.SystemTime.Now,
            UserIdentity = userIdentity?.Name
        };

        return Task.FromResult(settings);
    }

    public string PartiallyReplaceNotificationSettingsContent(PartialNotificationSettingsRequestDto request,
        string currentNotificationSettings)
    {
        // The request is checked first so a null request throws before any deserialization.
        ArgumentNullException.ThrowIfNull(request);

        var current = CurrentOrDefault(currentNotificationSettings);

        var updateOptions = new Domain.Models.NotificationSettingsUpdateOptions(request.DoNotDisturb,
            request.DoNotDisturbSelectedValue, request.NotificationSounds, request.NotificationPreview,
            request.DisableAllNotifications, request.Warnings, request.PairingSuccess, request.UpdateInformation,
            request.FirstWarningLevel, request.SecondWarningLevel, request.SecondWarningLevelEnabled);

        // The value returned by Update is serialized, not the original current object.
        var updatedNotificationSettings = current.Update(updateOptions);

        return JsonConvert.SerializeObject(updatedNotificationSettings);
    }

    /// <summary>
    /// JSON "null" deserializes to null and falls back to defaults. A null string makes Newtonsoft
    /// throw ArgumentNullException instead.
    /// </summary>
    private static NotificationSettings CurrentOrDefault(string currentNotificationSettings)
    {
        return JsonConvert.DeserializeObject<NotificationSettings>(currentNotificationSettings) ??
               NotificationSettings.GetDefault();
    }

    public Task<List<DisplayItemDto>> GetTranslatedCountries(string language)
    {
        // The library maps country code to name, so each item takes the display name first and the
        // code second. A null dictionary yields an empty list.
        var countriesAndRegions = timeZonesWrapper
            .GetCountryNames(language)
            ?.Select(x => new DisplayItemDto(x.Value, x.Key))
            ?.ToList();

        return Task.FromResult(countriesAndRegions ?? []);
    }
}
