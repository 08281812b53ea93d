/*
 * Contract for a command that targets an audio channel by index.
 */
namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IAudioChannelCommand
{
    int Index { get; }
}
