/*
 * Turns antenna-port requests into device commands for a base station. Each public operation first
 * loads the base station by id through the repository and returns the factory's not-found error if
 * it is missing. It then sends a command to the station's IP address through the communication
 * adapter. Port identifiers 0 to 3 are mapped to the letters the device uses, and each binding
 * slot carries a string: an RF channel name, "Scan" or "Off". Starting and stopping a frequency
 * scan pair a device update with adding or removing the scan in the SSE manager, and that SSE step
 * runs only after the device call reports no error.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Managers;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public class AntennaPortService : IAntennaPortService
{
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IErrorsFactory _errorsFactory;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly IBaseStationSseManager _baseStationSseManager;
    /// <summary>
    /// Binding value that puts slot 0 of a port into frequency-scan mode; "Off" below clears a slot
    /// instead.
    /// </summary>
    private const string ScanBinding = "Scan";
    private const string UnbindAntenna = "Off";

    public AntennaPortService(IDeviceApiHubRepository deviceApiHubRepository,  IDeviceCommunicationAdapter deviceCommunicationAdapter, IBaseStationSseManager baseStationSseManager, IErrorsFactory errorsFactory)
    {
        _deviceApiHubRepository = deviceApiHubRepository;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _errorsFactory = errorsFactory;
        _baseStationSseManager = baseStationSseManager;
    }

    public async Task<ResponseResult<bool>> UpdateBinding(int baseStationId, AntennaPortIdentifier antennaPortIdentifier, RfChannelIdentifier rfChannelIdentifier)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        // Rejects the pairing before any device call when the base station says this channel
        // cannot be bound to this antenna port.
        if (!baseStationDto.CanBindAntennaWithChannel(rfChannelIdentifier, antennaPortIdentifier))
        {
            return ResponseResult.ValidationError(false, "api_error_rf_channel_is_using_frequencies_not_supported_by_antenna");
        }

        // A port value outside 0 to 3 throws NotSupportedException here instead of returning an
        // error result.
        var antennaPortId = GetAntennaPortId(antennaPortIdentifier);
        var deviceAntennaPortUpdate = new AntennaPortUpdate(antennaPortId);
        // Only binding slot 0 is written. GetBinding maps channel 0 to "RfChannel0" and 1 to
        // "RfChannel1", and any other id to "Off", which leaves the slot unbound.
        deviceAntennaPortUpdate.Bindings.Add(new AntennaBindingUpdate(0, GetBinding(rfChannelIdentifier.RfChannelId)));
        return await _deviceCommunicationAdapter.UpdateAntennaPort(baseStationDto.IpAddress, antennaPortId, deviceAntennaPortUpdate);
    }

    public async Task<ResponseResult<bool>> ResetBinding(int baseStationId, AntennaPortIdentifier antennaPortId)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        return await ResetBinding(baseStationDto.IpAddress, antennaPortId);
    }

    /// <summary>
    /// Overload for callers that already hold the IP address; StopScanningFrequencies uses it so
    /// the repository is not queried twice.
    /// </summary>
    public async Task<ResponseResult<bool>> ResetBinding(string ipAddress, AntennaPortIdentifier antennaPortId)
    {
        var antennaPortIdString = GetAntennaPortId(antennaPortId);

        var deviceAntennaPortUpdate = new AntennaPortUpdate(antennaPortIdString);
        // Slots 0 and 1 are both set to "Off", so a reset clears whatever UpdateBinding or
        // ScanFrequencies wrote, including the scan mode in slot 0.
        deviceAntennaPortUpdate.Bindings.Add(new AntennaBindingUpdate(0, UnbindAntenna));
        deviceAntennaPortUpdate.Bindings.Add(new AntennaBindingUpdate(1, UnbindAntenna));

        return await _deviceCommunicationAdapter.UpdateAntennaPort(ipAddress, antennaPortIdString, deviceAntennaPortUpdate);
    }

    public async Task<ResponseResult<bool>> ScanFrequencies(int baseStationId, AntennaPortIdentifier antennaPortId)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        string idString;
        // Unlike the other operations, an unsupported port value is turned into the factory's
        // invalid-port error here instead of letting the exception propagate.
        try
        {
            idString = GetAntennaPortId(antennaPortId);
        }
        catch
        {
            return _errorsFactory.AntennaPortIdIsNotValid<bool>(antennaPortId.Value);
        }

        var scanRequest = new AntennaPortUpdate(idString);
        scanRequest.Bindings.Add(new AntennaBindingUpdate(0, ScanBinding));

        var result = await _deviceCommunicationAdapter.UpdateAntennaPort(baseStationDto.IpAddress, idString, scanRequest);
        // The scan is registered with the SSE manager only after the device accepts the "Scan"
        // binding. On a device error that result is returned and nothing is registered.
        if (result.ErrorType == ErrorType.None)
        {
            var addScanResult = await _baseStationSseManager.AddRfScan(baseStationDto.IpAddress, idString);
            // Copies the SSE manager's outcome into a ResponseResult<bool>, so the caller sees the
            // registration's error type, message and data in place of the device result.
            return ResponseResult.MapResponse(addScanResult.ErrorType, addScanResult.Message, addScanResult.HttpError, addScanResult.Data);
        }

        return result;
    }

    public async Task<ResponseResult<bool>> StopScanningFrequencies(int baseStationId, AntennaPortIdentifier id)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        // Reverses ScanFrequencies: the port is unbound on the device first. The scan is removed
        // from the SSE manager only if that step succeeded, keyed by the same IP address and port
        // letter that AddRfScan received.
        var ressetBindingResult = await ResetBinding(baseStationDto.IpAddress, id);
        if (ressetBindingResult.ErrorType == ErrorType.None)
        {
            var antennaPortString = GetAntennaPortId(id);
            var removeScanResult = await _baseStationSseManager.RemoveRfScan(baseStationDto.IpAddress, antennaPortString);
            return ResponseResult.MapResponse(removeScanResult.ErrorType, removeScanResult.Message, removeScanResult.HttpError, removeScanResult.Data);
        }

        return ressetBindingResult;
    }

    public async Task<ResponseResult<bool>> Identify(int baseStationId, AntennaPortIdentifier index)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        var antennaPortIdString = GetAntennaPortId(index);
        return await _deviceCommunicationAdapter.IdentifyAntennaPort(baseStationDto.IpAddress, antennaPortIdString);
    }

    public async Task<ResponseResult<bool>> UpdateFrequencyScanSettings(int baseStationId, FrequencyScanControlRequest request)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(baseStationId);
        }

        // A null request makes the null-conditional yield null, which fails the pattern. So a
        // missing request and a port outside 0 to 3 both return the invalid-port error, and after
        // this check request is non-null.
        if(request?.AntennaPortId is not (>= 0 and <= 3))
        {
            return _errorsFactory.AntennaPortIdIsNotValid<bool>(request?.AntennaPortId);
        }

        // The channel must be 0 or 1; it is sent to the device as the string "0" or "1".
        if(request.AntennaPortChannelId < 0 || request.AntennaPortChannelId > 1)
        {
            return _errorsFactory.AntennaPortChannelIdIsNotValid<bool>(request.AntennaPortChannelId);
        }

        var update = new FrequencyScanSettingsUpdate(request.BandwidthResolution, request.SweepTime, request.RefLevel);
        var antennaPortId = GetAntennaPortId(new AntennaPortIdentifier(request.AntennaPortId));

        return await _deviceCommunicationAdapter.UpdateFrequencyScanSettings(baseStationDto.IpAddress, antennaPortId, request.AntennaPortChannelId.ToString(), update);
    }

    public async Task<ResponseResult<List<RfScanConfigDto>>> GetFrequencyScanSettings(int baseStationId)
    {
        var baseStationDto = await _deviceApiHubRepository.GetBaseStation(baseStationId);
        if (baseStationDto is null)
        {
            return _errorsFactory.BaseStationNotFound<List<RfScanConfigDto>>(baseStationId);
        }

        return await _deviceCommunicationAdapter.GetFrequencyScanSettings(baseStationDto.IpAddress);
    }

    /// <summary>
    /// Maps an RF channel id to the device's binding name, falling back to "Off" for any id other
    /// than 0 or 1.
    /// </summary>
    private static string GetBinding(int value) => value switch
    {
        0 => "RfChannel0",
        1 => "RfChannel1",
        _ => UnbindAntenna
    };

    /// <summary>
    /// Maps port 0 to "a" through 3 to "d", so port 2 becomes "c". Any other value throws, with the
    /// identifier in the message.
    /// </summary>
    private static string GetAntennaPortId(AntennaPortIdentifier id) => id.Value switch
    {
        0 => "a",
        1 => "b",
        2 => "c",
        3 => "d",
        _ => throw new NotSupportedException($"Antenna port ID: {id} is not supported")
    };
}
