/*
 * Declares the contracts the device API hub's application layer works through: firmware file
 * storage and lookup, opening and closing device connections by IP address for firmware updates,
 * RF scan occupancy calculation and result mapping, and handling of server-sent event messages.
 * Only member signatures are defined here.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Contracts.ResultEvents;
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.SSCv2.BuildingBlocks;
using CalleTro.SSCv2Connector.Events;

namespace CalleTro.DeviceApiHub.Application.Interfaces;

public interface IFirmwareRepository
{
    /// <summary>
    /// Firmware files are looked up either by their int id or by file name.
    /// </summary>
    Task<int> AddFirmwareFile(FirmwareFileInfoDto firmwareFileInfo);
    Task<bool> DeleteFirmwareFile(int firmwareFileId);
    Task<List<FirmwareFileInfoDto>> GetFirmwareFiles();
    Task<FirmwareFileInfoDto> GetFirmwareFile(int firmwareFileId);
    Task<FirmwareFileInfoDto> GetFirmwareFileByFileName(string firmwareFileName);
}

public interface IFirmwareUpdateService
{
    Task<ResponseResult<byte[]>> GetFirmwareFileBytes(int firmwareFileId, CancellationToken cancellationToken);
}

/// <summary>
/// Both members take the device IP address as a string; opening is awaitable and cancellable, while
/// closing is synchronous and returns a bool.
/// </summary>
public interface IMismatchFirmwareUpdateConnectionService
{
    Task<SscResponseResult<bool>> EstablishConnectionForUpdate(string ipAddress, CancellationToken cancellationToken);
    bool CloseConnection(string ipAddress);
}

public interface IRfScanCalculatorService
{
    List<Occupancy> CalculateOccupancy(FrequencyScanLiveData rfScanRaw, BandwidthMode mode);
    double CalculateOccupancyPercentage(double occupancyValue, double valuesCount);
    int CalculateBandwidthModeHalf(BandwidthMode mode);
    double GetSummedValue(double valueInLog, double count);
}

public interface IRfScanService
{
    FrequencyScanLiveDataResult MapProperties(FrequencyScanLiveData frequencyScanRawLiveData);
}

/// <summary>
/// Handle returns a bool result per message, whereas ProcessMessage below returns no value.
/// </summary>
public interface ISseEventHandler
{
    Task<bool> Handle(MessageReceivedEventArgs sseMessage);
}

public interface ISseMessageProcessor
{
    Task ProcessMessage(MessageReceivedEventArgs sseMessage);
}
