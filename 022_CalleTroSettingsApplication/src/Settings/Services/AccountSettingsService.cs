/*
 * Builds the account DTO from claims in the current token. With a missing or blank token it
 * returns an empty DTO instead of reading claims. Otherwise it reads seven named claims.
 */
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.BuildingBlocks.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.Settings.Application.Settings.Services;

public class AccountSettingsService(CalleTro.BuildingBlocks.Application.Interfaces.ITokenHandler tokenHandler)
    : IAccountSettingsService
{
    public AccountSettingsDto GetAccountSettings()
    {
        if (tokenHandler.IsTokenNullOrWhiteSpace()) return new AccountSettingsDto();

        // The constructor is positional, so the claim order must match its parameter order.
        return new AccountSettingsDto(tokenHandler.GetPropertyFromToken("name"),
            tokenHandler.GetPropertyFromToken("given_name"),
            tokenHandler.GetPropertyFromToken("family_name"),
            tokenHandler.GetPropertyFromToken("country"),
            tokenHandler.GetPropertyFromToken("email"),
            tokenHandler.GetPropertyFromToken("phoneNationalNumber"),
            tokenHandler.GetPropertyFromToken("phoneCountryCode"));
    }
}
