/*
 * Builds default notification settings for a user and merges a partial notification request into
 * the current serialized content. It also returns country display items translated into a
 * language.
 */
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.Settings.Domain.Entities;
using CalleTro.Settings.Domain.Models;
using CalleTro.Settings.Contracts.Requests;

namespace CalleTro.Settings.Application.Interfaces;

public interface ISettingsService
{
    Task<ApplicationSettings> GetDefaultNotificationsSettings(UserIdentity userIdentity);
    string PartiallyReplaceNotificationSettingsContent(PartialNotificationSettingsRequestDto request, string currentNotificationSettings);
    Task<List<DisplayItemDto>> GetTranslatedCountries(string language);
}
