/*
 * Builds the default stored profile settings record; the user identity may be null.
 */
using CalleTro.Settings.Domain.Entities;
using CalleTro.Settings.Domain.Models;

namespace CalleTro.Settings.Application.Interfaces;

public interface IProfileSettingsService
{
    Task<ApplicationSettings> GetDefaultProfileApplicationSettings(UserIdentity? commandUserIdentity);
}
