/*
 * Groups the string keys returned when configuring or cleaning a base station fails. Each value is
 * its constant's name in lowercase snake case, with BaseStation written as one word.
 */
namespace CalleTro.BuildingBlocks.Contracts.Constants;

/// <summary>
/// Error keys of the base-station configuration, as the client translates them.
/// </summary>
public static class ResponseMessagesApi
{
    public const string ApiErrorBaseStationCannotConnectWithDevice = "api_error_basestation_cannot_connect_with_device";
    /// <summary>
    /// This key is used for a base station that could not be stored in the database.
    /// </summary>
    public const string ApiErrorBaseStationWasNotCreatedInDb = "api_error_basestation_was_not_created_in_db";
    /// <summary>
    /// This is the general cleaning failure; the keys below it name the step at which cleaning
    /// stopped, such as resetting the RF channel or unbinding antennas.
    /// </summary>
    public const string ApiErrorBaseStationCleaningConfigurationFailed = "api_error_basestation_cleaning_configuration_failed";
    public const string ApiErrorBaseStationCleaningFailedWhileDefaultAudioInterface = "api_error_basestation_cleaning_failed_while_default_audio_interface";
    public const string ApiErrorBaseStationCleaningFailedWhileDeletingAudioLinks = "api_error_basestation_cleaning_failed_while_deleting_audio_links";
    public const string ApiErrorBaseStationCleaningFailedWhileResettingRfChannel = "api_error_basestation_cleaning_failed_while_resetting_rf_channel";
    /// <summary>
    /// The three output-clock keys differ only in the interface they name: MADI1, MADI2 or word
    /// clock.
    /// </summary>
    public const string ApiErrorBaseStationCleaningFailedWhileSettingUpMadi1OutputClockSource = "api_error_basestation_cleaning_failed_while_setting_up_madi1_output_clock_source";
    public const string ApiErrorBaseStationCleaningFailedWhileSettingUpMadi2OutputClockSource = "api_error_basestation_cleaning_failed_while_setting_up_madi2_output_clock_source";
    public const string ApiErrorBaseStationCleaningFailedWhileSettingUpWordClockOutputClockSource = "api_error_basestation_cleaning_failed_while_setting_up_word_clock_output_clock_source";
    public const string ApiErrorBaseStationCleaningFailedWhileUnbindingAntennas = "api_error_basestation_cleaning_failed_while_unbinding_antennas";
    public const string ApiErrorBaseStationCleaningFailedWhileUnpairingMobileTerminals = "api_error_basestation_cleaning_failed_while_unpairing_mobile_terminals";
}
