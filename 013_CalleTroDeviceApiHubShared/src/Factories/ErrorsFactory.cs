/*
 * Builds the failure results that device API code returns for bad or missing base stations, RF
 * channels, audio inputs, outputs and links, antenna ports and firmware files. Each method puts
 * its argument into a new ExpandoObject under one named property and passes it, together with a
 * fixed snake_case key, to a ResponseResult helper. Validation failures go through
 * ValidationErrorWithProps with default(T) as the data. Not-found failures go through
 * NotFoundWithProps. The class keeps no state, so the methods can be called in any order.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.Shared.Factories;

/// <summary>
/// No fields are held. Each call allocates its own props object, and T only fixes the payload type
/// of the returned result.
/// </summary>
public class ErrorsFactory : IErrorsFactory
{
    public ResponseResult<T> AudioChannelIdValidationError<T>(int audioChannelId)
    {
        // Because errorProps is dynamic, the property name assigned next is created at runtime and
        // becomes the key in the ExpandoObject's string-keyed dictionary. Renaming it changes the
        // key that consumers of the props see.
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.audioChannelId = audioChannelId;
        // default(T) is null for reference types and 0 for int, so a caller never gets usable data
        // along with this error.
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_audio_channel_index_is_out_of_range", errorProps);
    }

    public ResponseResult<T> AudioChannelSourceValidationError<T>(AudioChannelSource requestAudioChannelSource)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.audioChannelSource = requestAudioChannelSource;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_audio_channel_source_is_not_valid", errorProps);
    }

    /// <summary>
    /// Returns the same props shape as BaseStationDoesNotExistInDb. Only the key tells the two
    /// cases apart.
    /// </summary>
    public ResponseResult<T> BaseStationNotFound<T>(int baseStationId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.baseStationId = baseStationId;
        return ResponseResult.NotFoundWithProps<T>("api_error_basestation_with_id_was_not_found", errorProps);
    }

    public ResponseResult<T> BaseStationDoesNotExistInDb<T>(int baseStationId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.baseStationId = baseStationId;
        return ResponseResult.NotFoundWithProps<T>("api_error_basestation_does_not_exist_in_db", errorProps);
    }

    public ResponseResult<T> RfChannelIdIsNotValid<T>(int rfChannelId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.rfChannelId = rfChannelId;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_rf_channel_index_is_not_valid", errorProps);
    }

    public ResponseResult<T> RfChannelNotFound<T>(int rfChannelId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.rfChannelId = rfChannelId;
        return ResponseResult.NotFoundWithProps<T>("api_error_rf_channel_with_id_was_not_found", errorProps);
    }

    /// <summary>
    /// Returns a validation error rather than a not-found one, so callers can tell a removed
    /// channel from a missing one by result kind as well as by key.
    /// </summary>
    public ResponseResult<T> RfChannelIsRemoved<T>(int rfChannelId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.rfChannelId = rfChannelId;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_rf_channel_is_removed", errorProps);
    }

    public ResponseResult<T> MobileTerminalNotFound<T>(int mobileTerminalId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.mobileTerminalId = mobileTerminalId;
        return ResponseResult.NotFoundWithProps<T>("api_error_mobile_terminal_with_id_not_found", errorProps);
    }

    /// <summary>
    /// Like BaseStationIsNotOffline, this reports a state precondition on the station rather than a
    /// malformed id.
    /// </summary>
    public ResponseResult<T> BaseStationMustBeMatched<T>(int baseStationId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.baseStationId = baseStationId;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_basestation_must_be_matched", errorProps);
    }

    public ResponseResult<T> AudioInputNotFound<T>(int audioInputId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.audioInputId = audioInputId;
        return ResponseResult.NotFoundWithProps<T>("api_error_audio_input_id_not_found", errorProps);
    }

    /// <summary>
    /// Despite the empty-array key, the props still carry the requested audioInputId, and the
    /// result is a not-found error.
    /// </summary>
    public ResponseResult<T> AudioInputsArrayIsEmpty<T>(int audioInputId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.audioInputId = audioInputId;
        return ResponseResult.NotFoundWithProps<T>("api_error_audio_inputs_array_is_empty", errorProps);
    }

    public ResponseResult<T> AudioOutputNotFound<T>(int audioOutputId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.audioOutputId = audioOutputId;
        return ResponseResult.NotFoundWithProps<T>("api_error_audio_output_id_not_found", errorProps);
    }

    public ResponseResult<T> BandwidthIsNotValid<T>(int? bandWidthMode)
    {
        // The props key is bandwidthMode, spelled with a lowercase w, whatever the parameter is
        // called.
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.bandwidthMode = bandWidthMode;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_bandwidth_is_not_valid", errorProps);
    }

    public ResponseResult<T> FrequencyIsNotValid<T>(int? frequency)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.frequency = frequency;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_rf_channel_frequency_is_not_valid", errorProps);
    }

    /// <summary>
    /// Returns a validation error, not NotFoundWithProps, even though the key describes a link that
    /// was not found.
    /// </summary>
    public ResponseResult<T> AudioLinkIsNotFound<T>(int audioLinkId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.audioLinkId = audioLinkId;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_audio_link_with_id_not_found", errorProps);
    }

    public ResponseResult<T> AntennaPortIdIsNotValid<T>(int? antennaPortId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.antennaPortId = antennaPortId;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_antenna_port_id_is_not_valid", errorProps);
    }

    /// <summary>
    /// A null enum value is stored as null in the props. The enum is not converted to a number
    /// here.
    /// </summary>
    public ResponseResult<T> AudioInterfaceIsNotValid<T>(AudioInterfaceSource? audioInterfaceSource)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.audioInterfaceSource = audioInterfaceSource;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_audio_interface_is_not_valid", errorProps);
    }

    public ResponseResult<T> AntennaPortChannelIdIsNotValid<T>(int? antennaChannelPortId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        // GetValueOrDefault(-1) turns a missing id into -1, so the props always hold an int. For
        // example, null becomes -1 and 5 stays 5. The other nullable parameters here store null as
        // it is.
        errorProps.antennaChannelPortId = antennaChannelPortId.GetValueOrDefault(-1);
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_antenna_port_channel_id_is_not_valid", errorProps);
    }

    /// <summary>
    /// The extension is stored exactly as received. No check or normalisation is done here.
    /// </summary>
    public ResponseResult<T> FirmwareWrongExtension<T>(string fileExtension)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.fileExtension = fileExtension;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_firmware_extension_is_not_valid", errorProps);
    }

    public ResponseResult<T> FirmwareFileWasNotFound<T>(int? firmwareFileId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.firmwareFileId = firmwareFileId;
        // Uses the same key as SmoBuildFirmwareFileWasNotFound. Only the props differ:
        // firmwareFileId here, fileName there.
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_firmware_file_was_not_found", errorProps);
    }

    public ResponseResult<T> BaseStationIsNotOffline<T>(int baseStationId)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.baseStationId = baseStationId;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_basestation_must_be_offline", errorProps);
    }

    /// <summary>
    /// Looks the file up by name rather than by id, so the props hold fileName. The result is a
    /// validation error with the shared firmware-not-found key.
    /// </summary>
    public ResponseResult<T> SmoBuildFirmwareFileWasNotFound<T>(string fileName)
    {
        dynamic errorProps = new System.Dynamic.ExpandoObject();
        errorProps.fileName = fileName;
        return ResponseResult.ValidationErrorWithProps<T>(default(T), "api_error_firmware_file_was_not_found", errorProps);
    }
}
