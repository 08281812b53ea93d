/*
 * Clears the firmware state of one base station. The handler loads the station by its device id
 * and returns the error factory's not-found result when the repository gives null. Otherwise it
 * asks the communication adapter to clear the state at the station's IP address and passes that
 * call's result straight back to the caller.
 */
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.BuildingBlocks.Application.Wrappers;
using MediatR;
using CalleTro.DeviceApiHub.Shared.Interfaces;

namespace CalleTro.DeviceApiHub.Application.Firmware.Commands;

public class ClearFirmwareStateCommand : IRequestWrapper<bool>
{
    /// <summary>
    /// Repository id of the base station. The handler uses it both for the lookup and for the
    /// not-found error.
    /// </summary>
    public int DeviceId { get; }

    public ClearFirmwareStateCommand(int deviceId)
    {
        DeviceId = deviceId;
    }
}

public class ClearFirmwareStateCommandHandler : IHandlerWrapper<ClearFirmwareStateCommand, bool>
{
    private readonly IDeviceApiHubRepository _repository;
    private readonly IErrorsFactory _errorsFactory;
    private readonly IDeviceCommunicationAdapter _deviceCommunicationAdapter;

    public ClearFirmwareStateCommandHandler(
        IDeviceApiHubRepository repository,
        IErrorsFactory errorsFactory,
        IDeviceCommunicationAdapter deviceCommunicationAdapter)
    {
        _repository = repository;
        _errorsFactory = errorsFactory;
        _deviceCommunicationAdapter = deviceCommunicationAdapter;
    }

    public async Task<ResponseResult<bool>> Handle(ClearFirmwareStateCommand request, CancellationToken cancellationToken)
    {
        var baseStation = await _repository.GetBaseStation(request.DeviceId);
        if (baseStation == null)
        {
            return _errorsFactory.BaseStationNotFound<bool>(request.DeviceId);
        }

        return await _deviceCommunicationAdapter.ClearFirmwareState(baseStation.IpAddress);
    }
}
