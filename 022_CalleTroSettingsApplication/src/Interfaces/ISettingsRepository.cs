/*
 * Loads stored settings by user name and application type, returning null when missing. It also
 * inserts new records and updates existing ones.
 */
using CalleTro.Settings.Domain.Entities;
using CalleTro.Settings.Domain.Enums;

namespace CalleTro.Settings.Application.Interfaces;

public interface ISettingsRepository
{
    Task<ApplicationSettings?> GetSettingsByUserAndType(string userIdentity, ApplicationType applicationType);
    Task<ApplicationSettings> InsertSettings(ApplicationSettings settings);
    Task<ApplicationSettings?> UpdateSettings(ApplicationSettings settings);
}
