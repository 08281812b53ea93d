/*
 * Adds three nullable enable flags to an audio channel command contract.
 */
namespace CalleTro.DeviceApiHub.Shared.Interfaces;

public interface IUpdateAudioOutputCommand : IAudioChannelCommand
{
    bool? DanteEnabled { get; }

    bool? Madi1Enabled { get; }

    bool? Madi2Enabled { get; }
}
