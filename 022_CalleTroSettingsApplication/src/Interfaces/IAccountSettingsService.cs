/*
 * Exposes one synchronous call that returns the account settings DTO.
 */
using CalleTro.Settings.Contracts.Dtos;

namespace CalleTro.Settings.Application.Interfaces;

public interface IAccountSettingsService
{
    AccountSettingsDto GetAccountSettings();
}
