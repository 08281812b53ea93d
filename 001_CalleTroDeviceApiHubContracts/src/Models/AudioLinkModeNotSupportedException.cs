/*
 * Business error naming an audio link mode that a create or update request refuses, such as Idle.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioLinkModeNotSupportedException : BusinessException
{
    public AudioLinkModeNotSupportedException(string mode) : base("api_error_audio_link_mode_is_not_supported",
        $"Audio link mode {mode} is not supported")
    {
    }
}
