/*
 * Business error for an audio input update whose source is not a defined member, or is None; the
 * message lists the accepted sources.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidAudioChannelSourceException : BusinessException
{
    public InvalidAudioChannelSourceException() : base("api_error_audio_channel_source_is_not_valid",
        "Invalid Audio channel source. Possible ones are {dane, madi1, madi2}")
    {
    }
}
