/*
 * Wraps a base station id and an optional audio interface source in an immutable request whose
 * response is a bool.
 */
using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.Contracts.Enums;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioInterface
{
    public class UpdateMadi1SourceClockCommand : IRequestWrapper<bool>
    {
        public UpdateMadi1SourceClockCommand(int baseStationId, AudioInterfaceSource? source)
        {
            BaseStationId = baseStationId;
            Source = source;
        }

        public int BaseStationId { get; }
        /// <summary>
        /// Nullable, so a caller can build the command with no source value.
        /// </summary>
        public AudioInterfaceSource? Source { get; }
    }
}
