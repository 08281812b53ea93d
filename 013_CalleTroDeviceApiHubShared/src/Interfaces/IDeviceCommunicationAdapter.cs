/*
 * Raw per-call access to a device's API, where every method addresses the device by an IP string
 * rather than a stored base station id. Results come back wrapped in ResponseResult, so a caller
 * reads success or failure from the returned value. Reads return device DTOs or lists of them, and
 * writes take an update model and return a bool result. Methods are grouped by device area: base
 * station identity and pairing, mobile terminals, audio links, inputs and outputs, network, RF
 * channels, antenna ports, clock sources, frequency scan, RF restrictions, licensing, firmware and
 * overall state.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Shared.Interfaces;

/// <summary>
///     Defines the raw communication layer between the client and the device APIs.
/// </summary>
public interface IDeviceCommunicationAdapter
{
    #region Device Api client methods

    #region BaseStation

    /// <summary>
    /// Reads the base station description from the device itself, unlike
    /// IDeviceApiHubRepository.GetBaseStation, which takes a stored id.
    /// </summary>
    Task<ResponseResult<BaseStationDto>> GetBaseStation(string ip);

    Task<ResponseResult<DeviceSiteDto>> GetDeviceSite(string ip);

    Task<ResponseResult<FirmwareInfo>> GetFirmwareInfo(string ip);

    Task<ResponseResult<bool>> UpdateDeviceSite(string ip, DeviceSiteUpdate deviceSite);

    Task<ResponseResult<DevicePairingDto>> GetDevicePairing(string ip);

    Task<ResponseResult<bool>> SetDevicePairingMode(string ip, PairingModeUpdate pairingModeUpdate);

    Task<ResponseResult<bool>> SetDeviceIdentification(string ip, DeviceIdentificationUpdate deviceIdentificationUpdate);

    Task<ResponseResult<List<PairableDeviceDto>>> GetPairableMobileTerminals(string ip);

    /// <summary>
    /// Claiming a device sends a PersonalizeDevice model and reports only success.
    /// </summary>
    Task<ResponseResult<bool>> SetClaim(string ip, PersonalizeDevice personalizeDevice);

    Task<ResponseResult<DeviceIdentity>> GetDeviceIdentity(string ip);

    #endregion


    #region Mobile Terminals

    Task<ResponseResult<List<MobileTerminalDto>>> GetMobileTerminals(string ip);

    /// <summary>
    /// Mobile terminals are addressed by an integer uid on the device.
    /// </summary>
    Task<ResponseResult<MobileTerminalDto>> GetMobileTerminal(string ip, int uid);

    /// <summary>
    /// Both terminal firmware calls take only the IP, so they name no single terminal.
    /// </summary>
    Task<ResponseResult<bool>> StartMobileTerminalsFirmwareUpdate(string ip);

    Task<ResponseResult<bool>> ClearMobileTerminalsFirmwareState(string ip);

    /// <summary>
    /// Creation sends only the uid, with no body of settings; UpdateMobileTerminal carries the
    /// settings.
    /// </summary>
    Task<ResponseResult<bool>> CreateMobileTerminal(string ip, int uid);

    Task<ResponseResult<bool>> UpdateMobileTerminal(string ip, int uid, MobileTerminalUpdate updateRequest);

    Task<ResponseResult<bool>> DeleteMobileTerminal(string ip, int uid);

    #endregion

    #region AudioLinks

    Task<ResponseResult<List<AudioLinkDto>>> GetAudioLinks(string ip);

    Task<ResponseResult<bool>> DeleteAudioLink(string ip, int id);

    Task<ResponseResult<bool>> UpdateAudioLink(string ip, int audioLinkId, AudioLinkUpdate audioLinkUpdate);

    /// <summary>
    /// Unlike the other audio link calls, creation takes no id, only the create model.
    /// </summary>
    Task<ResponseResult<bool>> CreateAudioLink(string ip, AudioLinkCreate createRequest);

    #endregion

    #region Audio Inputs

    Task<ResponseResult<AudioInputDto>> GetAudioInput(string ip, int id);

    Task<ResponseResult<List<AudioInputDto>>> GetAudioInputs(string ip);

    Task<ResponseResult<bool>> UpdateAudioInput(string ip, int id, AudioInputUpdate audioInputUpdate);

    #endregion

    #region Audio outputs

    Task<ResponseResult<List<AudioOutputDto>>> GetAudioOutputs(string ip);

    Task<ResponseResult<AudioOutputDto>> GetAudioOutput(string ip, int id);

    /// <summary>
    /// The output is addressed here by a parameter named index, while GetAudioOutput takes one
    /// named id.
    /// </summary>
    Task<ResponseResult<bool>> UpdateAudioOutput(string ip, int index, AudioOutputUpdate audioOutputUpdate);

    #endregion

    #region Network

    Task<ResponseResult<List<NetworkAdapterDto>>> GetNetworkAdapters(string ip);

    Task<ResponseResult<bool>> UpdateNetworkAdapter(string ip, NetworkAdapterUpdate updateRequest);

    #endregion

    #region RfChannels

    Task<ResponseResult<bool>> UpdateRfChannel(string ip, int rfChannelId, RfChannelUpdate updateRequest);

    Task<ResponseResult<List<RfChannel>>> GetRfChannels(string ip);

    Task<ResponseResult<RfChannel>> GetRfChannelById(string ip, int rfChannelId);

    #endregion
    #region Antenna ports

    Task<ResponseResult<List<AntennaPort>>> GetAntennaPorts(string ip);

    /// <summary>
    /// Antenna ports use string ids, unlike the integer ids of channels, inputs and outputs.
    /// </summary>
    Task<ResponseResult<bool>> IdentifyAntennaPort(string ip, string antennaPortId);

    Task<ResponseResult<bool>> UpdateAntennaPort(string ip, string antennaPortId, AntennaPortUpdate updateRequest);
    #endregion

    #region Audio Interface

    /// <summary>
    /// Each clock source setter passes the source as a raw string, with one method per output: MADI
    /// 1, MADI 2 and word clock.
    /// </summary>
    Task<ResponseResult<bool>> UpdateMadi1OutputClockSource(string ip, string clockSource);

    Task<ResponseResult<bool>> UpdateMadi2OutputClockSource(string ip, string clockSource);

    Task<ResponseResult<bool>> UpdateWordClockOutputClockSource(string ip, string clockSource);

    #endregion

    #region Frequency Scan

    Task<ResponseResult<List<RfScanConfigDto>>> GetFrequencyScanSettings(string ip);

    /// <summary>
    /// A scan setting is addressed by an antenna port id and a sub-antenna id, both strings, while
    /// the read returns every config as one list.
    /// </summary>
    Task<ResponseResult<bool>> UpdateFrequencyScanSettings(string ip, string antennaPortId, string subAntennaId, FrequencyScanSettingsUpdate updateRequest);

    #endregion

    #region RF Restrictions
    Task<ResponseResult<UsageMarkDto>> GetUsageMark(string ip);

    /// <summary>
    /// Reading and writing the usage mark use the same DTO type.
    /// </summary>
    Task<ResponseResult<bool>> UpdateUsageMark(string ip, UsageMarkDto usageMark);
    #endregion

    #region License
    Task<ResponseResult<LicenseEntitlementDto>> GetLicenseEntitlement(string ip);
    /// <summary>
    /// License activation sends a code string and returns only success, so the new entitlement must
    /// be read with GetLicenseEntitlement.
    /// </summary>
    Task<ResponseResult<bool>> ActivateLicense(string ip, string code);
    #endregion

    Task<ResponseResult<RfRestrictionsDto>> GetRfRestrictions(string ip);

    /// <summary>
    /// The whole firmware image is sent as one byte array.
    /// </summary>
    Task<ResponseResult<bool>> FirmwareUpdate(string ip, byte[] fileBytes);

    Task<ResponseResult<bool>> ClearFirmwareState(string ip);

    /// <summary>
    /// Returns the same FirmwareInfo type as GetFirmwareInfo.
    /// </summary>
    Task<ResponseResult<FirmwareInfo>> GetFirmwareState(string ip);

    #region CommonInformation

    /// <summary>
    ///    Method to get the device state (PSU, Fans, Temperature, Pending Action).
    /// </summary>
    Task<ResponseResult<OverallDeviceState>> GetDeviceState(string ip);

    #endregion
    #endregion

    Task<ResponseResult<SscVersionDto>> GetSscVersion(string ip);
}
