/*
 * Audio output update keyed by a required index; the link and Dante/MADI flags stay null when
 * omitted.
 */
namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class AudioOutputUpdateRequest
{
    public required int Index { get; set; }
    public int? MicAudioLink { get; set; }
    public bool? DanteEnabled { get; set; }
    public bool? Madi1Enabled { get; set; }
    public bool? Madi2Enabled { get; set; }
}
