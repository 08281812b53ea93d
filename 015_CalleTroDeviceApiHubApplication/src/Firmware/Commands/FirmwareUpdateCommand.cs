/*
 * Pushes a stored firmware file to a base station. The handler loads the station and stops
 * frequency scanning on every antenna port that has a scanning binding. It then fetches the file's
 * bytes through the firmware update service and sends them to the station's IP address through the
 * communication adapter. Scanning is stopped before the file lookup, so it stays stopped even when
 * that lookup fails.
 */
using CalleTro.BuildingBlocks.Contracts.Enums;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.BaseStation.Services;
using MediatR;
using CalleTro.DeviceApiHub.Shared.Interfaces;
using Microsoft.Extensions.Logging;

namespace CalleTro.DeviceApiHub.Application.Firmware.Commands;

public class FirmwareUpdateCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public int FirmwareFileId { get; }
    /// <summary>
    /// The first argument is stored as BaseStationId, which is the id looked up in the repository.
    /// </summary>
    public FirmwareUpdateCommand(int deviceId, int firmwareFileId)
    {
        BaseStationId = deviceId;
        FirmwareFileId = firmwareFileId;
    }
}

public class FirmwareUpdateCommandHandler : IHandlerWrapper<FirmwareUpdateCommand, bool>
{
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;
    private readonly IErrorsFactory _errorsFactory;
    private readonly IDeviceApiHubRepository _deviceApiHubRepository;
    private readonly IAntennaPortService _antennaPortService;
    private readonly IFirmwareUpdateService _firmwareUpdateService;

    public FirmwareUpdateCommandHandler(IDeviceCommunicationAdapter deviceCommunicationAdapter, IErrorsFactory errorsFactory, 
        IDeviceApiHubRepository deviceApiHubRepository, IAntennaPortService antennaPortService, IFirmwareUpdateService firmwareUpdateService)
    {
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
        _errorsFactory = errorsFactory;
        _deviceApiHubRepository = deviceApiHubRepository;
        _antennaPortService = antennaPortService;
        _firmwareUpdateService = firmwareUpdateService;
    }

    public async Task<ResponseResult<bool>> Handle(FirmwareUpdateCommand request, CancellationToken cancellationToken)
    {
        var baseStation = await _deviceApiHubRepository.GetBaseStation(request.BaseStationId);

        if (baseStation == null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(request.BaseStationId);
        }

        // A port qualifies when at least one of its bindings reports IsScanning. The stops run one
        // after another, and ports without such a binding are left as they are.
        foreach (var port in baseStation.AntennaPorts.Where(x => x.Bindings.Exists(b => b.Binding.IsScanning)))
        {
            await _antennaPortService.StopScanningFrequencies(baseStation.Id, port.Id);
        }

        var fileBytes = await _firmwareUpdateService.GetFirmwareFileBytes(request.FirmwareFileId, cancellationToken);
        // A missing payload is treated as a failure even when ErrorType is None. MapResponse
        // carries the lookup's error type, message and HTTP error into a bool response whose data
        // is false.
        if (fileBytes.ErrorType != ErrorType.None || fileBytes.Data == null)
        {
            return ResponseResult.MapResponse(fileBytes.ErrorType, fileBytes.Message, fileBytes.HttpError, false);
        }

        return await _deviceCommunicationAdapter.FirmwareUpdate(baseStation.IpAddress, fileBytes.Data);
    }
}
