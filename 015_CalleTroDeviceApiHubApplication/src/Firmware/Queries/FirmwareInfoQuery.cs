/*
 * Reads the current firmware state of a base station. The handler resolves the station by id in
 * the repository and returns the error factory's not-found result for that id when the lookup
 * gives null. Otherwise it queries the communication adapter at the station's IP address and
 * returns that response unchanged.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using MediatR;
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.Application.Firmware.Queries;

public class FirmwareInfoQuery : IRequestWrapper<FirmwareInfo>
{
    public int BaseStationId { get; }

    /// <summary>
    /// The argument is stored as BaseStationId, the key for the repository lookup.
    /// </summary>
    public FirmwareInfoQuery(int deviceId)
    {
        BaseStationId = deviceId;
    }
}

public class FirmwareInfoQueryHandler : IHandlerWrapper<FirmwareInfoQuery, FirmwareInfo>
{
    private readonly IDeviceApiHubRepository _repository;
    private readonly IErrorsFactory _errorsFactory;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;

    public FirmwareInfoQueryHandler(
        IDeviceApiHubRepository repository, 
        IErrorsFactory errorsFactory,
        IDeviceCommunicationAdapter deviceCommunicationAdapter)
    {
        _repository = repository;
        _errorsFactory = errorsFactory;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
    }

    public async Task<ResponseResult<FirmwareInfo>> Handle(FirmwareInfoQuery request, CancellationToken cancellationToken)
    {
        var baseStation = await _repository.GetBaseStation(request.BaseStationId);
        if (baseStation == null)
        {
            return _errorsFactory.BaseStationNotFound<FirmwareInfo>(request.BaseStationId);
        }

        return await _deviceCommunicationAdapter.GetFirmwareState(baseStation.IpAddress);
    }
}
