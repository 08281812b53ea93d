/*
 * Handles the pairing command by wrapping its flag in a PairingModeUpdate and sending it to the
 * base station service for the id held by the shared base request. The service's result is
 * returned after awaiting it.
 */
using CalleTro.DeviceApiHub.Contracts.Models;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands;

public class PairingEnabledCommandHandler : IHandlerWrapper<PairingEnabledCommand, bool>
{
    private readonly IBaseStationService _baseStationService;

    public PairingEnabledCommandHandler(IBaseStationService baseStationService)
    {
        _baseStationService = baseStationService;
    }

    public async Task<ResponseResult<bool>> Handle(PairingEnabledCommand request, CancellationToken cancellationToken)
    {
        return await _baseStationService.SetPairingMode(request.BaseStationId,
            new PairingModeUpdate(request.PairingEnabled));
    }
}
