/*
 * Business error raised when an audio input name fails the length and character pattern check.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidAudioChannelNameException : BusinessException
{
    public InvalidAudioChannelNameException() : base("api_error_audio_channel_name_invalid_pattern",
        "Audio channel name does not fit pattern")
    {
    }
}
