/*
 * Creates a new stored record for profile settings. The content is ProfileSettings.GetDefaults
 * serialized as JSON, stamped with SystemTime.Now and owned by the user's name. A null identity
 * leaves the owner null. The work is synchronous and returned as a completed task.
 */
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Domain.Entities;
using CalleTro.Settings.Domain.Enums;
using CalleTro.Settings.Domain.Models;
using Newtonsoft.Json;

namespace CalleTro.Settings.Application.Settings.Services;

public class ProfileSettingsService : IProfileSettingsService
{
    public Task<ApplicationSettings> GetDefaultProfileApplicationSettings(UserIdentity commandUserIdentity)
    {
        var settings = new ApplicationSettings
        {
            ApplicationType = ApplicationType.ProfileSettings,
            Content = JsonConvert.SerializeObject(ProfileSettings.GetDefaults()),
            CreateDate = BuildingBlocks.Application.Wrappers.SystemTime.Now,
            UserIdentity = commandUserIdentity?.Name
        };

        return Task.FromResult(settings);
    }
}
