/*
 * Builds failed ResponseResult<T> values for validation and lookup errors. Each method is generic
 * so the failure matches the result type of the calling method, and each takes the offending value
 * for the message.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Enums;
using AudioInterfaceSource = CalleTro.DeviceApiHub.Contracts.Enums.AudioInterfaceSource;

namespace CalleTro.DeviceApiHub.Shared.Interfaces
{
    public interface IErrorsFactory
    {
        #region audio channel
        ResponseResult<T> AudioChannelIdValidationError<T>(int audioChannelId);
        #endregion
        /// <summary>
        /// Nullable parameters let an absent request value be reported as well as an out-of-range
        /// one.
        /// </summary>
        ResponseResult<T> BandwidthIsNotValid<T>(int? bandWidthMode);
        ResponseResult<T> BaseStationMustBeMatched<T>(int baseStationId);
        ResponseResult<T> BaseStationNotFound<T>(int baseStationId);
        /// <summary>
        /// Takes the same int as BaseStationNotFound but is a separate method, so a missing
        /// database record gets its own error.
        /// </summary>
        ResponseResult<T> BaseStationDoesNotExistInDb<T>(int baseStationId);

        #region audio input
        ResponseResult<T> AudioInputNotFound<T>(int audioInputId);
        ResponseResult<T> AudioInputsArrayIsEmpty<T>(int audioInputId);

        #endregion
        #region audio output
        ResponseResult<T> AudioOutputNotFound<T>(int audioOutputId);
        #endregion

        ResponseResult<T> AudioChannelSourceValidationError<T>(AudioChannelSource requestAudioChannelSource);

        #region rf channel
        ResponseResult<T> RfChannelNotFound<T>(int rfChannelId);
        ResponseResult<T> RfChannelIdIsNotValid<T>(int rfChannelId);
        ResponseResult<T> RfChannelIsRemoved<T>(int rfChannelId);
        #endregion
        #region mobile terminals
        ResponseResult<T> MobileTerminalNotFound<T>(int mobileTerminalId);
        #endregion
        ResponseResult<T> FrequencyIsNotValid<T>(int? frequency);

        #region audio links
        ResponseResult<T> AudioLinkIsNotFound<T>(int audioLinkId);

        #endregion
        #region antenna port
        ResponseResult<T> AntennaPortIdIsNotValid<T>(int? antennaPortId);
        ResponseResult<T> AudioInterfaceIsNotValid<T>(AudioInterfaceSource? audioInterfaceSource);
        ResponseResult<T> AntennaPortChannelIdIsNotValid<T>(int? antennaChannelPortId);
        #endregion

        /// <summary>
        /// Firmware errors take the rejected extension, the nullable file id or the file name.
        /// </summary>
        ResponseResult<T> FirmwareWrongExtension<T>(string fileExtension);
        ResponseResult<T> FirmwareFileWasNotFound<T>(int? firmwareFileId);
        ResponseResult<T> BaseStationIsNotOffline<T>(int baseStationId);
        ResponseResult<T> SmoBuildFirmwareFileWasNotFound<T>(string fileName);
    }
}
