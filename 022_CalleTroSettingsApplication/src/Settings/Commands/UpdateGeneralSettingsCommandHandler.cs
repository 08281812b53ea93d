/*
 * Handles a general-settings update in four steps. It loads the user's desktop settings, or builds
 * defaults when none are stored. It merges the request into the serialized content and persists
 * the record. Finally, it broadcasts the resulting DTO to all hub recipients and returns it.
 */
using MediatR;
using CalleTro.Settings.Application.Interfaces;
using CalleTro.Settings.Contracts.Dtos;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Extensions;

namespace CalleTro.Settings.Application.Settings.Commands;

public class UpdateGeneralSettingsCommandHandler : IHandlerWrapper<UpdateGeneralSettingsCommand, GeneralSettingsDto>
{
    private readonly ISettingsRepository _repository;
    private readonly IGeneralSettingsService _service;
    private readonly ISettingsHubDispatcher _hubDispatcher;

    public UpdateGeneralSettingsCommandHandler(
        ISettingsRepository repository,
        IGeneralSettingsService service,
        ISettingsHubDispatcher hubDispatcher)
    {
        _repository = repository;
        _service = service;
        _hubDispatcher = hubDispatcher;
    }

    public async Task<ResponseResult<GeneralSettingsDto>> Handle(UpdateGeneralSettingsCommand command, CancellationToken cancellationToken)
    {
        // The user's name is the lookup key. A missing record falls back to freshly built defaults
        // so the merge below always has content to work on.
        var settings = await _repository.GetSettingsByUserAndType(command.UserIdentity.Name, Domain.Enums.ApplicationType.Desktop) ??
                       await  _service.GetDefaultGeneralApplicationSettings(command.UserIdentity);

        settings.Content = await _service.ReplaceGeneralSettingsContent(command.RequestDto, settings.Content);
        
        // A non-positive Id marks a record that was never saved, such as the defaults built above,
        // so it is inserted instead of updated.
        if (settings.Id <= 0)
        {
            await _repository.InsertSettings(settings);
        }
        else
        {
            await _repository.UpdateSettings(settings);
        }

        // The DTO is rebuilt from the merged content, so the broadcast and the response both
        // reflect what was persisted.
        var settingsContentDto = settings.Content.MapToGeneralSettingsDto();
        
        await _hubDispatcher.SendSettingsChangedMessageToAll(settingsContentDto);
        
        return ResponseResult.Ok(settingsContentDto);
    }
}
