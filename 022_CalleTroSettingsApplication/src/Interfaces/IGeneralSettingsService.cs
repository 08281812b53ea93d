/*
 * Builds default general settings and the default stored settings record for a user. It also
 * rewrites serialized general-settings content from a request DTO and returns an application
 * instance id.
 */
using CalleTro.Settings.Domain.Entities;
using CalleTro.Settings.Domain.Models;
using CalleTro.Settings.Contracts.Dtos;

namespace CalleTro.Settings.Application.Interfaces;

public interface IGeneralSettingsService
{
    GeneralSettings GetDefaultGeneralSettings();
    Task<ApplicationSettings> GetDefaultGeneralApplicationSettings(UserIdentity userIdentity);
    Task<string> ReplaceGeneralSettingsContent(GeneralSettingsDto? request, string content);
    Guid GetApplicationInstanceId();
}
