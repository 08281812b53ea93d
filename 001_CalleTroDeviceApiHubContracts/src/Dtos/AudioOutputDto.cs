/*
 * Audio output DTO holding the microphone audio link and one command mode each for the audio
 * network, MADI 1 and MADI 2, all defaulting to On. The Is...On checks compare against
 * CommandMode.On and return false when a mode is null.
 */
using CalleTro.DeviceApiHub.Contracts.Dpc;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class AudioOutputDto
{
    public int Index { get; set; }
    public int MicAudioLink { get; set; }
    public CommandModeType CommandModeAudioNetwork { get; set; } = new(CommandMode.On);
    public CommandModeType CommandModeMadi1 { get; set; } = new(CommandMode.On);
    public CommandModeType CommandModeMadi2 { get; set; } = new(CommandMode.On);

    /// <summary>
    /// Copies everything except Index. The command mode objects are assigned by reference, so this
    /// output and the source share the same instances. The argument must not be null.
    /// </summary>
    public void Update(AudioOutputDto audioOutputDto)
    {
        MicAudioLink = audioOutputDto.MicAudioLink;
        CommandModeAudioNetwork = audioOutputDto.CommandModeAudioNetwork;
        CommandModeMadi1 = audioOutputDto.CommandModeMadi1;
        CommandModeMadi2 = audioOutputDto.CommandModeMadi2;
    }

    public bool IsAudioNetworkOn()
    {
        return CommandModeAudioNetwork?.Value == CommandMode.On;
    }

    public bool IsMadi1On()
    {
        return CommandModeMadi1?.Value == CommandMode.On;
    }

    public bool IsMadi2On()
    {
        return CommandModeMadi2?.Value == CommandMode.On;
    }

    /// <summary>
    /// Converts to the DPC shape. The audio network mode maps to DanteEnabled, each mode's
    /// ValueBool becomes its enabled flag, and a null mode maps to false.
    /// </summary>
    public DpcAudioOutputDto ToDpcDto()
    {
        return new DpcAudioOutputDto
        {
            Index = Index,
            MicAudioLink = MicAudioLink,
            DanteEnabled = CommandModeAudioNetwork?.ValueBool ?? false,
            Madi1Enabled = CommandModeMadi1?.ValueBool ?? false,
            Madi2Enabled = CommandModeMadi2?.ValueBool ?? false
        };
    }
}
