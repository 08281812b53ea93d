/*
 * Immutable command naming the base station whose PSU state is to be reset.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands;

public class ResetPsuStateCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }

    public ResetPsuStateCommand(int baseStationId)
    {
        BaseStationId = baseStationId;
    }
}
