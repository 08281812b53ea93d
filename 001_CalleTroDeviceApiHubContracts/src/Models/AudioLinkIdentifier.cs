/*
 * Audio link id limited to -1 through 255 inclusive, where -1 marks an unset link, as IsUnset
 * reports.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioLinkIdentifier
{
    public AudioLinkIdentifier(int index)
    {
        if (index is < -1 or > 255)
        {
            throw new InvalidAudioLinkIdentifierException();
        }

        AudioLinkId = index;
    }

    public int AudioLinkId { get; }

    public bool IsUnset()
    {
        return AudioLinkId == -1;
    }
}
