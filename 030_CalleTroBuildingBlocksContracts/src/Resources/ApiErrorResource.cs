namespace CalleTro.BuildingBlocks.Contracts.Resources;

/// <summary>
/// Error keys of the mobile-terminal jobs, as the client translates them.
/// </summary>
public static class ApiErrorResource
{
    public const string ApiErrorBaseStationDoesNotExistInDb = "api_error_basestation_does_not_exist_in_db";
    public const string ApiErrorIemAudioLinkIndexIsNotValid = "api_error_iem_audio_link_index_is_not_valid";
    public const string ApiErrorIemGroupingNoGroupableMobileTerminals = "api_error_iem_grouping_no_groupable_mobile_terminals";
}
