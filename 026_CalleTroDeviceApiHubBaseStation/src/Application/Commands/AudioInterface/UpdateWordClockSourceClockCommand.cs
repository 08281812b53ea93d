/*
 * Immutable request to set the word clock output's clock source on a base station; Source is a
 * nullable AudioInterfaceSource that the handler passes to the service as is.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioInterface;

public class UpdateWordClockSourceClockCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public AudioInterfaceSource? Source { get; }

    public UpdateWordClockSourceClockCommand(int baseStationId, AudioInterfaceSource? source)
    {
        BaseStationId = baseStationId;
        Source = source;
    }
}
