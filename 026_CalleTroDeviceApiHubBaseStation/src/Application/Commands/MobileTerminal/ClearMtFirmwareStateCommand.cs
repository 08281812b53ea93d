/*
 * Carries the base station id for a request, answered with a bool result, that clears mobile
 * terminal firmware state.
 */
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.MobileTerminal;

public class ClearMtFirmwareStateCommand : IRequestWrapper<bool>
{
    public ClearMtFirmwareStateCommand(int baseStationId)
    {
        BaseStationId = baseStationId;
    }

    public int BaseStationId { get; }
}
