/*
 * Reads the caller's profile settings by user name and the Profile type and returns them as a DTO.
 * The query carries no fields; the identity on the shared base is its only input, and nothing is
 * written.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Extensions;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Shared;
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.Settings.Domain.Enums;
using CalleTro.Settings.Domain.Models;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetProfileSettingsQuery : SettingsRequestBase,
    IRequestWrapper<ProfileSettingsDto>
{
}

public class GetProfileSettingsQueryHandler(ISettingsRepository repository)
    : IHandlerWrapper<GetProfileSettingsQuery, ProfileSettingsDto>
{
    public async Task<ResponseResult<ProfileSettingsDto>> Handle(GetProfileSettingsQuery query,
        CancellationToken cancellationToken)
    {
        var settings = await repository.GetSettingsByUserAndType(query.UserIdentity.Name, ApplicationType.Profile);

        // With no stored record, the domain defaults are mapped instead, so the caller always
        // receives a successful result rather than null.
        return ResponseResult.Ok(settings == null
            ? ProfileSettings.GetDefaults().MapToProfileSettingsDto()
            : settings.Content.MapToProfileSettingsDto());
    }
}
