/*
 * Builds, wraps and updates general settings. GetDefaultGeneralSettings is the single source of
 * defaults. The wrapper method serializes those defaults into a new stored record, and
 * ReplaceGeneralSettingsContent falls back to them whenever stored content or the request is
 * missing. The session id always comes from the process-wide ApplicationInstanceId.
 */
using CalleTro.Settings.Application.Extensions;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Shared;
using CalleTro.Settings.Application.Wrappers;
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.Settings.Domain.Entities;
using CalleTro.Settings.Domain.Enums;
using CalleTro.Settings.Domain.Models;
using Newtonsoft.Json;

namespace CalleTro.Settings.Application.Settings.Services;

public class GeneralSettingsService(
    ITimeZonesWrapper timeZoneWrapper,
    ILanguageValidator languageValidator,
    IDateTimeFormats dateTimeFormat,
    ICultureInfoWrapper cultureInfoWrapper,
    ApplicationInstanceId appInstanceId) : IGeneralSettingsService
{
    /// <summary>
    /// The country is fixed to "de". The time zone is the first id listed for Germany, or null if
    /// the library returns none. The language comes from the culture wrapper if valid and is
    /// otherwise "en". Each call creates a new random tracking user id, so two default builds never
    /// match.
    /// </summary>
    public GeneralSettings GetDefaultGeneralSettings()
    {
        var applicationLanguageCode = cultureInfoWrapper.UITwoLetterISOLanguageName;
        var germanTimeZoneId = timeZoneWrapper.GetTimeZoneIdsForCountry("de").FirstOrDefault();
        var applicationInstanceId = appInstanceId.InstanceId;

        return new GeneralSettings
        {
            CountryCode = "de",
            TimeZoneId = germanTimeZoneId,
            LanguageCode = languageValidator.IsValid(applicationLanguageCode) ? applicationLanguageCode : "en",
            DateFormat = dateTimeFormat.GetDefaultDateFormat(),
            MatomoSettings = new MatomoSettings
            {
                MatomoUserId = Guid.NewGuid(),
                SessionId = applicationInstanceId,
                IsTrackingConfirmed = false,
                TrackingPreference = true
            }
        };
    }

    /// <summary>
    /// The JSON is serialized and the record is stamped with SystemTime.Now. A null identity leaves
    /// the record's owner null instead of throwing.
    /// </summary>
    public Task<ApplicationSettings> GetDefaultGeneralApplicationSettings(UserIdentity userIdentity)
    {
        var settings = new ApplicationSettings
        {
            ApplicationType = ApplicationType.GeneralSettings,
            Content = JsonConvert.SerializeObject(GetDefaultGeneralSettings()),
            CreateDate = BuildingBlocks.Application.Wrappers.SystemTime.Now,
            UserIdentity = userIdentity?.Name
        };

        return Task.FromResult(settings);
    }

    /// <summary>
    /// Null content, JSON that deserializes to null, or a null request all return fresh defaults,
    /// so any stored values are replaced entirely.
    /// </summary>
    public Task<string?> ReplaceGeneralSettingsContent(GeneralSettingsDto request, string? content)
    {
        if (content is null) return Task.FromResult(JsonConvert.SerializeObject(GetDefaultGeneralSettings()));

        var deserializedGeneralSettings = JsonConvert.DeserializeObject<GeneralSettings>(content);

        if (deserializedGeneralSettings is null || request is null)
            return Task.FromResult(JsonConvert.SerializeObject(GetDefaultGeneralSettings()));

        // Request values are applied onto the deserialized object, which is then serialized as the
        // new content.
        deserializedGeneralSettings.MapToGeneralSettings(request);

        return Task.FromResult(JsonConvert.SerializeObject(deserializedGeneralSettings));
    }

    /// <summary>
    /// The value is identical for every caller for the life of the process.
    /// </summary>
    public Guid GetApplicationInstanceId()
    {
        return appInstanceId.InstanceId;
    }
}
