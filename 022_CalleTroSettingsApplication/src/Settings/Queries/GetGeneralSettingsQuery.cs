/*
 * Loads the caller's general settings and creates them on first access. If a stored record exists,
 * its JSON content is deserialized, tagged with this process's instance id as session id, and
 * mapped to a DTO. Otherwise the service builds default settings, the repository inserts them, and
 * the same defaults go through the same mapping.
 */
using CalleTro.Settings.Application.Extensions;
using CalleTro.Settings.Domain.Enums;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Application.Settings.Shared;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Contracts.Dtos;
using MediatR;

namespace CalleTro.Settings.Application.Settings.Queries;

public class GetGeneralSettingsQuery : SettingsRequestBase, IRequestWrapper<GeneralSettingsDto>;

public class GetGeneralSettingsQueryHandler(
    ISettingsRepository repository,
    IGeneralSettingsService generalSettingsService)
    : IHandlerWrapper<GetGeneralSettingsQuery, GeneralSettingsDto>
{
    public async Task<ResponseResult<GeneralSettingsDto>> Handle(GetGeneralSettingsQuery query,
        CancellationToken cancellationToken)
    {
        // The lookup uses UserIdentity.Name, which is "unknown" when the request's identity was
        // never replaced.
        var generalSettings = await repository.GetSettingsByUserAndType(query.UserIdentity.Name, ApplicationType.GeneralSettings);
        // The id is read before the branch so both return paths attach the same session id.
        var applicationInstanceId = generalSettingsService.GetApplicationInstanceId();

        if (generalSettings is not null)
            return BuildingBlocks.Contracts.Responses.ResponseResult.Ok(generalSettings
                .Content.DeserializeToGeneralSettings()
                .AddSessionId(applicationInstanceId)
                .MapToGeneralSettingsDto());

        // fallback: If no settings are found in the database for the user create it.
        var defaults = await generalSettingsService.GetDefaultGeneralApplicationSettings(query.UserIdentity);
        // The defaults are inserted before returning, so the next call for this user takes the
        // stored-record path.
        await repository.InsertSettings(defaults);

        // The response is built from the same serialized content that was stored, so the caller
        // sees exactly what was persisted.
        return BuildingBlocks.Contracts.Responses.ResponseResult.Ok(defaults
            .Content.DeserializeToGeneralSettings()
            .AddSessionId(applicationInstanceId)
            .MapToGeneralSettingsDto());
    }
}
