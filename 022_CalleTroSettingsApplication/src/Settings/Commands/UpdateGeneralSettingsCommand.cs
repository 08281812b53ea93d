/*
 * Command carrying a full replacement of general settings. The user identity comes from the shared
 * base, and a pipeline behaviour checks the body.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.Settings.Application.Settings.Shared;
using CalleTro.Settings.Contracts.Dtos;

namespace CalleTro.Settings.Application.Settings.Commands;

public class UpdateGeneralSettingsCommand(GeneralSettingsDto requestDto)
    : SettingsRequestBase, IRequestWrapper<GeneralSettingsDto>
{
    public GeneralSettingsDto RequestDto { get; set; } = requestDto;
}
