/*
 * Business error thrown by AudioLinkIdentifier when an index falls below -1 or above 255.
 */
using CalleTro.BuildingBlocks.Contracts;
using CalleTro.BuildingBlocks.Contracts.Exceptions;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public class InvalidAudioLinkIdentifierException : BusinessException
{
    public InvalidAudioLinkIdentifierException() : base("api_error_audio_link_id_is_not_valid",
        "Invalid Audio link identifier. Possible ones are {-1,255}")
    {
    }
}
