using CalleTro.BuildingBlocks.Application.Wrappers;
using CalleTro.BuildingBlocks.Contracts.Responses;
using CalleTro.DeviceApiHub.BaseStation.Services;
using CalleTro.DeviceApiHub.Contracts.Enums;
using MediatR;

namespace CalleTro.DeviceApiHub.BaseStation.Application.Commands.AudioChannel;

/// <summary>
/// Represents a command to update the default audio input interface of a base station.
/// </summary>
public class UpdateDefaultAudioInputInterfaceCommand : IRequestWrapper<bool>
{
    /// <summary>
    /// Gets the unique identifier of the base station for which the audio input interface is to be updated.
    /// </summary>
    public int BaseStationId { get; }

    /// <summary>
    /// Gets the audio channel source to be set as the default for the specified base station.
    /// </summary>
    public AudioChannelSource AudioChannelSource { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UpdateDefaultAudioInputInterfaceCommand"/> class.
    /// </summary>
    /// <param name="baseStationId">The unique identifier of the base station for which the audio input interface is to be updated.</param>
    /// <param name="audioChannelSource">The audio channel source to be set as the default for the specified base station.</param>
    public UpdateDefaultAudioInputInterfaceCommand(int baseStationId, AudioChannelSource audioChannelSource)
    {
        BaseStationId = baseStationId;
        AudioChannelSource = audioChannelSource;
    }
}
