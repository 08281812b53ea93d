/*
 * Wraps an audio channel index that must lie in 0 through 31 inclusive; for example, 32 or -1
 * throws InvalidAudioChannelIndexException.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models;

public class AudioChannelIdentifier
{
    private const int MinAudioChannelIndex = 0;
    private const int MaxAudioChannelIndex = 31;

    public int Index { get; }

    public AudioChannelIdentifier(int index)
    {
        if (index < MinAudioChannelIndex || index > MaxAudioChannelIndex)
        {
            throw new InvalidAudioChannelIndexException();
        }

        Index = index;
    }
}
