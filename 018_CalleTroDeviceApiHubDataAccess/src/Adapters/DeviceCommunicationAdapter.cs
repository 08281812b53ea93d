/*
 * Adapts a device-control connector into the hub's ResponseResult model, so each public method
 * reads or changes one named resource on the device at a given IP. Almost every method is a
 * one-line wrapper around a private core helper. Each helper makes one connector call and passes
 * the result through ResolveResponse, which keeps the error type, message and HTTP error and drops
 * the data on failure. GetBaseStation is the aggregate read: it calls most of the single-resource
 * getters in turn and merges their data into one BaseStationDto. It fails with the error of the
 * first failing component. No state is shared between calls except the injected connector, and the
 * target IP travels with every call.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using CalleTro.SSCv2;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2Connector.Connector;
using IResponseResult = CalleTro.BuildingBlocks.Contracts.Responses.IResponseResult;

namespace CalleTro.DeviceApiHub.DataAccess.Adapters;

/// <summary>
/// Holds no per-device state, so one instance can talk to any number of devices: each method takes
/// the target IP and resource name and sends them straight to the connector.
/// </summary>
public class DeviceCommunicationAdapter(ISSCv2Connector sscv2Connector) : IDeviceCommunicationAdapter
{
    /// <summary>
    /// Every device request in this class goes through this connector, including the four reads
    /// GetFrequencyScanSettings makes.
    /// </summary>
    private readonly ISSCv2Connector _sscv2Connector = sscv2Connector;

    /// <summary>
    /// Sends 19 component reads one after another, each awaited before the next starts, so total
    /// latency is their sum. The error check runs only after all of them return, so an early
    /// failure does not stop the later requests. Eighteen results are collected in
    /// componentResponses; the frequency scan result is read only for its data.
    /// </summary>
    public async Task<ResponseResult<BaseStationDto>> GetBaseStation(string ip)
    {
        BaseStationDto bs = new();

        // The order of Add calls decides which error is reported. For example, if both the pairing
        // read and the license read fail, the pairing error is returned because it was added
        // second and the license result seventeenth.
        List<IResponseResult> componentResponses = [];

        ResponseResult<RfRestrictionsDto> rfRestrictionsResult = await GetRfRestrictions(ip);
        componentResponses.Add(rfRestrictionsResult);

        ResponseResult<DevicePairingDto> pairingResult = await GetDevicePairing(ip);
        componentResponses.Add(pairingResult);

        ResponseResult<List<MobileTerminalDto>> mobileTerminalsResponse = await GetMobileTerminals(ip);
        componentResponses.Add(mobileTerminalsResponse);

        ResponseResult<List<PairableDeviceDto>> pairableResponse = await GetPairableMobileTerminals(ip);
        componentResponses.Add(pairableResponse);

        ResponseResult<List<AudioLinkDto>> audioLinksResponse = await GetAudioLinks(ip);
        componentResponses.Add(audioLinksResponse);

        ResponseResult<List<AudioInputDto>> audioInputsResponse = await GetAudioInputs(ip);
        componentResponses.Add(audioInputsResponse);

        ResponseResult<List<AudioOutputDto>> audioOutputsResponse = await GetAudioOutputs(ip);
        componentResponses.Add(audioOutputsResponse);

        ResponseResult<DeviceSiteDto> deviceSiteResponse = await GetDeviceSite(ip);
        componentResponses.Add(deviceSiteResponse);

        ResponseResult<List<NetworkAdapterDto>> networkAdaptersResponse = await GetNetworkAdapters(ip);
        componentResponses.Add(networkAdaptersResponse);

        ResponseResult<List<RfChannel>> rfChannelsResponse = await GetRfChannels(ip);
        componentResponses.Add(rfChannelsResponse);

        ResponseResult<List<AntennaPort>> antennaPortsResponse = await GetAntennaPorts(ip);
        componentResponses.Add(antennaPortsResponse);

        ResponseResult<DeviceIdentity> identityResponse = await GetDeviceIdentity(ip);
        componentResponses.Add(identityResponse);

        ResponseResult<FirmwareInfo> firmwareInfoResponse = await GetFirmwareInfo(ip);
        componentResponses.Add(firmwareInfoResponse);

        ResponseResult<MadiAudioInterface> madi1Response = await GetMadi1Status(ip);
        componentResponses.Add(madi1Response);

        ResponseResult<MadiAudioInterface> madi2Response = await GetMadi2Status(ip);
        componentResponses.Add(madi2Response);

        ResponseResult<AudioInterface> wordClockResponse = await GetWordClockStatus(ip);
        componentResponses.Add(wordClockResponse);

        ResponseResult<LicenseEntitlementDto> licenseResponse = await GetLicenseEntitlement(ip);
        componentResponses.Add(licenseResponse);

        ResponseResult<OverallDeviceState> deviceStateResponse = await GetDeviceState(ip);
        componentResponses.Add(deviceStateResponse);

        ResponseResult<List<RfScanConfigDto>> frequencyScanSettingsResponse = await GetFrequencyScanSettings(ip);

        // Returns on the first non-None error in insertion order and discards every successful
        // component, so the caller gets either a fully built station or an error with no data.
        foreach (IResponseResult response in componentResponses)
        {
            if (response.ErrorType != ErrorType.None)
            {
                return ResponseResult.MapResponse<BaseStationDto>(response.ErrorType, response.Message, response.HttpError, null);
            }
        }

        // build bs
        bs.RfRestrictions = rfRestrictionsResult.Data ?? new();
        bs.PairingEnabled = pairingResult.Data?.PairingEnabled ?? false;
        // Mobile terminals are merged one at a time through AddOrUpdateMt rather than assigned as
        // a list.
        mobileTerminalsResponse.Data?.ForEach(mt => bs.AddOrUpdateMt(mt));
        bs.PairableDevices = pairableResponse.Data ?? [];
        bs.AudioLinks = audioLinksResponse.Data ?? [];
        bs.AudioInputs = audioInputsResponse.Data ?? [];
        bs.AudioOutputs = audioOutputsResponse.Data ?? [];
        bs.DeviceName = deviceSiteResponse.Data?.DeviceName ?? string.Empty;
        bs.UpdateNetworkSettings(networkAdaptersResponse.Data);
        // Only the RF channel update is guarded against null data here; the other Update calls
        // receive the data as it is, null or not.
        if (rfChannelsResponse.Data != null)
        {
            bs.UpdateRfChannels(rfChannelsResponse.Data);
        }
        bs.UpdateAntennas(antennaPortsResponse.Data);
        bs.Serial = identityResponse.Data?.Serial ?? string.Empty;
        // Firmware fields are copied one by one into the station's existing FirmwareInfo object
        // instead of replacing it. When the read returned no data, each field is set to null.
        bs.FirmwareInfo.State = firmwareInfoResponse.Data?.State;
        bs.FirmwareInfo.DeviceVersion = firmwareInfoResponse.Data?.DeviceVersion;
        bs.FirmwareInfo.Progress = firmwareInfoResponse.Data?.Progress;
        bs.FirmwareInfo.LastStatus = firmwareInfoResponse.Data?.LastStatus;
        bs.FirmwareInfo.LastStatusDetailed = firmwareInfoResponse.Data?.LastStatusDetailed;
        bs.UpdateAudioInterfaceMadi1(madi1Response.Data);
        bs.UpdateAudioInterfaceMadi2(madi2Response.Data);
        bs.UpdateAudioInterfaceWordClock(wordClockResponse.Data);
        bs.UpdateLicense(licenseResponse.Data);
        bs.UpdateBaseStationState(deviceStateResponse.Data);
        // The frequency scan list defaults to empty when no data came back; its AntennaPortId
        // values were set during the scan read.
        bs.RfScanConfiguration = frequencyScanSettingsResponse.Data ?? [];

        return ResponseResult.Ok(bs);
    }

    #region Device Identity
    /// <summary>
    /// A null id makes the connector address the resource as a whole rather than one numbered item;
    /// the other singleton getters below use the same pattern.
    /// </summary>
    public Task<ResponseResult<DeviceIdentity>> GetDeviceIdentity(string ip)
        => GetCoreAsync<DeviceIdentity>(ip, null, "Identity");
    #endregion

    #region MT FW Update. 
    /// <summary>
    /// Takes no body: the connector is asked only to POST to the named method, and the result
    /// carries just a success flag.
    /// </summary>
    public Task<ResponseResult<bool>> StartMobileTerminalsFirmwareUpdate(string ip)
        => PostCoreAsync(ip, "MobileTerminalsFirmwareUpdate");

    /// <summary>
    /// Sends a body-less PUT, the same pattern ClearFirmwareState uses for the base station's own
    /// firmware state.
    /// </summary>
    public Task<ResponseResult<bool>> ClearMobileTerminalsFirmwareState(string ip)
        => PutCoreAsync(ip, "ClearMtFirmwareState");
    #endregion

    #region Mobile Terminals
    public Task<ResponseResult<List<MobileTerminalDto>>> GetMobileTerminals(string ip)
        => GetArrayCoreAsync<MobileTerminalDto>(ip, "MobileTerminals");

    /// <summary>
    /// The uid is passed as the connector's numeric id, so this reads a single terminal instead of
    /// the list.
    /// </summary>
    public Task<ResponseResult<MobileTerminalDto>> GetMobileTerminal(string ip, int uid)
        => GetCoreAsync<MobileTerminalDto>(ip, uid, "MobileTerminals");

    public Task<ResponseResult<List<PairableDeviceDto>>> GetPairableMobileTerminals(string ip)
        => GetArrayCoreAsync<PairableDeviceDto>(ip, "PairableMobileTerminals");

    /// <summary>
    /// The body is an anonymous object whose only property is Uid, so the new terminal is
    /// identified only by that value.
    /// </summary>
    public Task<ResponseResult<bool>> CreateMobileTerminal(string ip, int uid)
        => CreateCoreAsync(ip, "MobileTerminals", new { Uid = uid });

    /// <summary>
    /// The numeric uid is turned into a string because the update helper takes string resource ids,
    /// the same form antenna port ids use.
    /// </summary>
    public Task<ResponseResult<bool>> UpdateMobileTerminal(string ip, int uid, MobileTerminalUpdate updateRequest)
        => UpdateCoreAsync(ip, "MobileTerminals", updateRequest, resourceId: uid.ToString());

    public Task<ResponseResult<bool>> DeleteMobileTerminal(string ip, int uid)
        => DeleteCoreAsync(ip, uid, "MobileTerminals");
    #endregion

    #region Audio Links
    /// <summary>
    /// Calls the connector's array read directly instead of GetArrayCoreAsync. A failure gives a
    /// result with null data and the connector's error, message and HTTP error. On success the
    /// connector's data is passed on as it is.
    /// </summary>
    public async Task<ResponseResult<List<AudioLinkDto>>> GetAudioLinks(string ip)
    {
        SscResponseResult<List<AudioLinkDto>> response = await _sscv2Connector.GetArrayAsync<AudioLinkDto>(ip, "AudioLinks");

        if (response.ErrorType != SscErrorType.None)
        {
            return ResponseResult.MapResponse<List<AudioLinkDto>>(response.ErrorType, response.Message, response.HttpError, null);
        }

        return ResponseResult.MapResponse(response.ErrorType, response.Message, response.HttpError, response.Data);
    }

    public Task<ResponseResult<bool>> DeleteAudioLink(string ip, int id)
        => DeleteCoreAsync(ip, id, "AudioLinks");

    public Task<ResponseResult<bool>> CreateAudioLink(string ip, AudioLinkCreate createRequest)
        => CreateCoreAsync(ip, "AudioLinks", createRequest);

    /// <summary>
    /// Listed under audio links, but it writes the AudioInputs resource, addressed by the input id.
    /// </summary>
    public Task<ResponseResult<bool>> UpdateAudioInput(string ip, int id, AudioInputUpdate audioInputUpdate)
        => UpdateCoreAsync(ip, "AudioInputs", audioInputUpdate, resourceId: id.ToString());

    public Task<ResponseResult<bool>> UpdateAudioLink(string ip, int audioLinkId, AudioLinkUpdate audioLinkUpdate)
        => UpdateCoreAsync(ip, "AudioLinks", audioLinkUpdate, resourceId: audioLinkId.ToString());
    #endregion

    #region Device Pairing
    /// <summary>
    /// Updates the pairing resource as a whole, with no resource id; GetBaseStation later reads
    /// only PairingEnabled from the same resource.
    /// </summary>
    public Task<ResponseResult<bool>> SetDevicePairingMode(string ip, PairingModeUpdate pairingModeUpdate)
        => UpdateCoreAsync(ip, "DevicePairing", pairingModeUpdate);

    public Task<ResponseResult<DevicePairingDto>> GetDevicePairing(string ip)
        => GetCoreAsync<DevicePairingDto>(ip, null, "DevicePairing");
    #endregion

    #region Audio Inputs
    public Task<ResponseResult<List<AudioInputDto>>> GetAudioInputs(string ip)
        => GetArrayCoreAsync<AudioInputDto>(ip, "AudioInputs");

    public Task<ResponseResult<AudioInputDto>> GetAudioInput(string ip, int id)
        => GetCoreAsync<AudioInputDto>(ip, id, "AudioInputs");
    #endregion

    #region Audio Outputs
    /// <summary>
    /// Here the id is called index and is sent as a string resource id on the AudioOutputs
    /// resource.
    /// </summary>
    public async Task<ResponseResult<bool>> UpdateAudioOutput(string ip, int index, AudioOutputUpdate audioOutputUpdate)
        => await UpdateCoreAsync(ip, "AudioOutputs", audioOutputUpdate, resourceId: index.ToString());

    public async Task<ResponseResult<List<AudioOutputDto>>> GetAudioOutputs(string ip)
        => await GetArrayCoreAsync<AudioOutputDto>(ip, "AudioOutputs");

    public async Task<ResponseResult<AudioOutputDto>> GetAudioOutput(string ip, int id)
        => await GetCoreAsync<AudioOutputDto>(ip, id, "AudioOutputs");
    #endregion

    #region Network Adapters
    /// <summary>
    /// Reads the list through the single-object GetAsync with a List type argument instead of
    /// GetArrayAsync. The list type satisfies GetAsync's class constraint, and a null id targets
    /// the whole resource.
    /// </summary>
    public async Task<ResponseResult<List<NetworkAdapterDto>>> GetNetworkAdapters(string ip)
        => ResolveResponse(await _sscv2Connector.GetAsync<List<NetworkAdapterDto>>(ip, null, "NetworkAdapters"));

    /// <summary>
    /// The write goes to a resource named NetworkAdapterUpdate, not to NetworkAdapters, and carries
    /// no adapter id; the update body selects what changes.
    /// </summary>
    public Task<ResponseResult<bool>> UpdateNetworkAdapter(string ip, NetworkAdapterUpdate updateRequest)
        => UpdateCoreAsync(ip, "NetworkAdapterUpdate", updateRequest);

    #endregion

    #region Device Reconfiguration
    public Task<ResponseResult<bool>> SetDeviceIdentification(string ip, DeviceIdentificationUpdate deviceIdentificationUpdate)
        => UpdateCoreAsync(ip, "DeviceIdentification", deviceIdentificationUpdate);

    public Task<ResponseResult<DeviceSiteDto>> GetDeviceSite(string ip)
        => GetCoreAsync<DeviceSiteDto>(ip, null, "DeviceSite");

    /// <summary>
    /// Reads the same FirmwareInfo resource that GetFirmwareState reads, so both return identical
    /// data.
    /// </summary>
    public Task<ResponseResult<FirmwareInfo>> GetFirmwareInfo(string ip)
        => GetCoreAsync<FirmwareInfo>(ip, null, "FirmwareInfo");

    public Task<ResponseResult<bool>> UpdateDeviceSite(string ip, DeviceSiteUpdate deviceSite)
        => UpdateCoreAsync(ip, "DeviceSite", deviceSite);

    public Task<ResponseResult<bool>> SetClaim(string ip, PersonalizeDevice personalizeDevice)
        => UpdateCoreAsync(ip, "DeviceClaim", personalizeDevice);
    #endregion

    #region RF Channels
    public Task<ResponseResult<bool>> UpdateRfChannel(string ip, int rfChannelId, RfChannelUpdate updateRequest)
        => UpdateCoreAsync(ip, "RfChannels", updateRequest, resourceId: rfChannelId.ToString());

    /// <summary>
    /// Like network adapters, the channel list is fetched as one object of List type through
    /// GetCoreAsync.
    /// </summary>
    public Task<ResponseResult<List<RfChannel>>> GetRfChannels(string ip)
        => GetCoreAsync<List<RfChannel>>(ip, null, "RfChannels");

    public Task<ResponseResult<RfChannel>> GetRfChannelById(string ip, int rfChannelId)
        => GetCoreAsync<RfChannel>(ip, rfChannelId, "RfChannels");
    #endregion

    #region Antenna Ports
    public Task<ResponseResult<List<AntennaPort>>> GetAntennaPorts(string ip)
        => GetCoreAsync<List<AntennaPort>>(ip, null, "AntennaPorts");

    /// <summary>
    /// Asks a port to identify itself by sending an update whose body carries the port id and
    /// Identify set to true. The same id is also passed as the resource id.
    /// </summary>
    public Task<ResponseResult<bool>> IdentifyAntennaPort(string ip, string antennaPortId)
        => UpdateCoreAsync(ip, "AntennaPorts", new { AntennaPortId = antennaPortId, Identify = true }, antennaPortId);

    public Task<ResponseResult<bool>> UpdateAntennaPort(string ip, string antennaPortId, AntennaPortUpdate updateRequest)
        => UpdateCoreAsync(ip, "AntennaPorts", updateRequest, antennaPortId);

    /// <summary>
    /// The antenna port id and sub-antenna id become the resource and sub-resource ids.
    /// GetFrequencyScanSettings reads the same resource with a range letter and sub id "0".
    /// </summary>
    public Task<ResponseResult<bool>> UpdateFrequencyScanSettings(string ip, string antennaPortId, string subAntennaId, FrequencyScanSettingsUpdate updateRequest)
        => UpdateCoreAsync(ip, "FrequencyScanSettings", updateRequest, antennaPortId, subAntennaId);
    #endregion

    #region MADI AoIP
    public Task<ResponseResult<MadiAudioInterface>> GetMadi1Status(string ip)
        => GetCoreAsync<MadiAudioInterface>(ip, null, "AudioInterfaceMadi1Status");

    public Task<ResponseResult<MadiAudioInterface>> GetMadi2Status(string ip)
        => GetCoreAsync<MadiAudioInterface>(ip, null, "AudioInterfaceMadi2Status");
    #endregion

    #region Others
    public Task<ResponseResult<AudioInterface>> GetWordClockStatus(string ip)
        => GetCoreAsync<AudioInterface>(ip, null, "AudioInterfaceWordClockStatus");


    /// <summary>
    /// The three clock-source setters send an anonymous body with only OutputClockSource. They
    /// write AudioInterfaceMadi1, AudioInterfaceMadi2 and AudioInterfaceWordClock, while the reads
    /// use the matching Status resources.
    /// </summary>
    public Task<ResponseResult<bool>> UpdateMadi1OutputClockSource(string ip, string clockSource)
        => UpdateCoreAsync(ip, "AudioInterfaceMadi1", new { OutputClockSource = clockSource });

    public Task<ResponseResult<bool>> UpdateMadi2OutputClockSource(string ip, string clockSource)
        => UpdateCoreAsync(ip, "AudioInterfaceMadi2", new { OutputClockSource = clockSource });

    public Task<ResponseResult<bool>> UpdateWordClockOutputClockSource(string ip, string clockSource)
        => UpdateCoreAsync(ip, "AudioInterfaceWordClock", new { OutputClockSource = clockSource });

    public Task<ResponseResult<UsageMarkDto>> GetUsageMark(string ip)
        => GetCoreAsync<UsageMarkDto>(ip, null, "UsageMark");

    public Task<ResponseResult<bool>> UpdateUsageMark(string ip, UsageMarkDto usageMark)
        => UpdateCoreAsync(ip, "UsageMark", usageMark);
    #endregion

    #region License
    public async Task<ResponseResult<LicenseEntitlementDto>> GetLicenseEntitlement(string ip)
        => await GetCoreAsync<LicenseEntitlementDto>(ip, null, "LicenseEntitlement");

    /// <summary>
    /// Wraps the activation code in a LicenseActivationDto and creates it on LicenseActivation; the
    /// success flag is the only result.
    /// </summary>
    public async Task<ResponseResult<bool>> ActivateLicense(string ip, string code)
    {
        LicenseActivationDto requestBody = new()
        {
            Code = code
        };
        return await CreateCoreAsync(ip, "LicenseActivation", requestBody);
    }
    #endregion

    #region RF Restrictions
    public async Task<ResponseResult<RfRestrictionsDto>> GetRfRestrictions(string ip)
        => await GetCoreAsync<RfRestrictionsDto>(ip, null, "RfRestrictions");
    #endregion

    #region FirmwareUpdate
    /// <summary>
    /// The whole firmware image is handed to the connector as one byte array in a single upload
    /// call.
    /// </summary>
    public Task<ResponseResult<bool>> FirmwareUpdate(string ip, byte[] fileBytes)
        => FileUploadAsync(ip, "FirmwareUpdate", fileBytes);

    public Task<ResponseResult<bool>> ClearFirmwareState(string ip)
      => PutCoreAsync(ip, "ClearFirmwareState");

    public Task<ResponseResult<FirmwareInfo>> GetFirmwareState(string ip)
        => GetCoreAsync<FirmwareInfo>(ip, null, "FirmwareInfo");
    #endregion

    #region DeviceState
    public Task<ResponseResult<OverallDeviceState>> GetDeviceState(string ip)
        => GetCoreAsync<OverallDeviceState>(ip, null, "DeviceState");
    #endregion

    #region SscVersion
    public Task<ResponseResult<SscVersionDto>> GetSscVersion(string ip)
        => GetCoreAsync<SscVersionDto>(ip, null, "SscVersion");
    #endregion

    #region Frequency Scan Settings
    /// <summary>
    /// Reads four scan settings, one per range letter a to d, always with sub id "0". AntennaPortId
    /// is set to the loop index, so range "c" becomes port 2. Any error returns at once with null
    /// data, and results already collected are dropped. Null data is skipped, so the list can hold
    /// fewer than four entries. Each kept entry's AntennaPortId still matches its letter's
    /// position, not its list position.
    /// </summary>
    public async Task<ResponseResult<List<RfScanConfigDto>>> GetFrequencyScanSettings(string ip)
    {
        string[] ranges = ["a", "b", "c", "d"];
        List<RfScanConfigDto> results = [];
        for (int i = 0; i < ranges.Length; i++)
        {
            SscResponseResult<RfScanConfigDto> response = await _sscv2Connector.GetAsync<RfScanConfigDto>(ip, null, "FrequencyScanSettings", ranges[i], "0");

            if (response.ErrorType != SscErrorType.None)
            {
                return ResponseResult.MapResponse<List<RfScanConfigDto>>(response.ErrorType, response.Message, response.HttpError, null);
            }

            if (response.Data != null)
            {
                response.Data.AntennaPortId = i;
                results.Add(response.Data);
            }
        }
        // Builds the success result by hand with ErrorType.None, a null message and HTTP error 0.
        return ResponseResult.MapResponse(ErrorType.None, null, 0, results);
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// The new() constraint comes from the connector's array read; that is why list-typed reads
    /// needing only a class constraint use GetCoreAsync instead.
    /// </summary>
    private async Task<ResponseResult<List<TBody>>> GetArrayCoreAsync<TBody>(string ip, string method) where TBody : new()
        => ResolveResponse(await _sscv2Connector.GetArrayAsync<TBody>(ip, method));

    /// <summary>
    /// A null id reads the whole resource; a value reads one numbered item.
    /// </summary>
    private async Task<ResponseResult<TBody>> GetCoreAsync<TBody>(string ip, int? id, string method) where TBody : class
        => ResolveResponse(await _sscv2Connector.GetAsync<TBody>(ip, id, method));

    /// <summary>
    /// Create, post, put, upload and delete return only a bool result; response data from these
    /// calls never reaches the caller beyond that flag.
    /// </summary>
    private async Task<ResponseResult<bool>> CreateCoreAsync<TBody>(string ip, string method, TBody data) where TBody : class
        => ResolveResponse(await _sscv2Connector.CreateAsync(ip, method, data));

    private async Task<ResponseResult<bool>> PostCoreAsync(string ip, string method)
        => ResolveResponse(await _sscv2Connector.PostAsync(ip, method));

    private async Task<ResponseResult<bool>> PutCoreAsync(string ip, string method)
       => ResolveResponse(await _sscv2Connector.PutAsync(ip, method));

    private async Task<ResponseResult<bool>> FileUploadAsync(string ip, string method, byte[] fileBytes)
        => ResolveResponse(await _sscv2Connector.FileUploadAsync(ip, method, fileBytes));

    /// <summary>
    /// The wrapper takes the id before the method name, but the connector call takes the method
    /// first and the id last.
    /// </summary>
    private async Task<ResponseResult<bool>> DeleteCoreAsync(string ip, int id, string method)
        => ResolveResponse(await _sscv2Connector.DeleteAsync(ip, method, id));

    /// <summary>
    /// Both ids default to null, so calls without them update the resource as a whole; a
    /// sub-resource id is passed only for frequency scan settings.
    /// </summary>
    private async Task<ResponseResult<bool>> UpdateCoreAsync<TBody>(string ip, string method, TBody body, string? resourceId = null, string? subResourceId = null) where TBody : class
    => ResolveResponse(await _sscv2Connector.UpdateAsync(ip, method, body, resourceId, subResourceId));
    #endregion

    #region Helpers
    /// <summary>
    /// On success the connector's data is carried over. On any error it is replaced with default,
    /// which is null for reference types and false for bool results. The error type, message and
    /// HTTP error are passed through in both cases.
    /// </summary>
    private static ResponseResult<TResult> ResolveResponse<TResult>(SscResponseResult<TResult> response)
        => response.ErrorType == SscErrorType.None
                ? ResponseResult.MapResponse<TResult>(response.ErrorType, response.Message, response.HttpError, response.Data)
                : ResponseResult.MapResponse<TResult>(response.ErrorType, response.Message, response.HttpError, default);
    #endregion
}
