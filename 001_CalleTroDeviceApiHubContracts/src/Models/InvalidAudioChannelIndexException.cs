/*
 * Signals an audio channel index outside 0 to 31, using the key
 * api_error_audio_channel_index_is_out_of_range and a fixed message.
 */
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidAudioChannelIndexException : BusinessException
{
    public InvalidAudioChannelIndexException()
        : base("api_error_audio_channel_index_is_out_of_range", "Invalid Audio channel index. Possible ones are {0,31}")
    {
    }
}
