/*
 * Audio output as the UI receives it: the microphone audio link and which interfaces carry it.
 */
namespace CalleTro.DeviceApiHub.Contracts.Dpc;

public class DpcAudioOutputDto
{
    public int Index { get; set; }
    public int MicAudioLink { get; set; }
    public bool DanteEnabled { get; set; }
    public bool Madi1Enabled { get; set; }
    public bool Madi2Enabled { get; set; }
}
