/*
 * Immutable request to set the clock source of a base station's Madi2 output; Source is a nullable
 * AudioInterfaceSource, so the request can be built without one.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.DeviceApiHub.Contracts.Enums;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioInterface;

public class UpdateMadi2SourceClockCommand : IRequestWrapper<bool>
{
    public int BaseStationId { get; }
    public AudioInterfaceSource? Source { get; }

    public UpdateMadi2SourceClockCommand(int baseStationId, AudioInterfaceSource? source)
    {
        BaseStationId = baseStationId;
        Source = source;
    }
}
