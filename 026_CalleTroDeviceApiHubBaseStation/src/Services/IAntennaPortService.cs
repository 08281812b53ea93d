/*
 * Contract for antenna-port operations on a base station: binding or resetting an RF channel,
 * starting and stopping frequency scans, identifying a port and changing scan settings. Each
 * returns a ResponseResult<bool> task, and most take the port as an AntennaPortIdentifier.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Requests;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.BaseStation.Services;

public interface IAntennaPortService
{
    Task<ResponseResult<bool>> UpdateBinding(
        int baseStationId,
        AntennaPortIdentifier antennaPortIdentifier,
        RfChannelIdentifier rfChannelIdentifier);


    Task<ResponseResult<bool>> ResetBinding(int baseStationId, AntennaPortIdentifier antennaPortId);

    /// <summary>
    /// This overload addresses the base station by IP address instead of by id.
    /// </summary>
    Task<ResponseResult<bool>> ResetBinding(string ipAddress, AntennaPortIdentifier antennaPortId);

    Task<ResponseResult<bool>> ScanFrequencies(int baseStationId, AntennaPortIdentifier antennaPortId);

    Task<ResponseResult<bool>> StopScanningFrequencies(int baseStationId, AntennaPortIdentifier id);

    Task<ResponseResult<bool>> Identify(int baseStationId, AntennaPortIdentifier index);

    Task<ResponseResult<bool>> UpdateFrequencyScanSettings(int baseStationId, FrequencyScanControlRequest request);
}
