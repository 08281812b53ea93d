/*
 * Business error carrying a fixed error key and the rejected mode number in its message.
 */
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidAudioLinkException(int mode) : BusinessException(
    "api_error_audio_link_mode_is_not_valid",
    $"Invalid audio link mode {mode}");
