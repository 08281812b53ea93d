/*
 * Audio levels of one base station per mobile terminal: the levels of its inputs and of each
 * interface its output goes to. Timestamp is in ticks.
 */
namespace CalleTro.DeviceApiHub.Contracts.ResultEvents.Monitoring;

public class AudioLevelsMessage
{
    public int BaseStationId { get; set; }
    public ulong TicketId { get; set; }
    public long Timestamp { get; set; }
    public List<MtAudioLevels> MobileTerminals { get; set; } = [];
}

public class MtAudioLevels
{
    public int MobileTerminalId { get; set; }
    public List<AudioLevelValue>? AudioInput { get; set; }
    public AudioOutputMessage? AudioOutput { get; set; }
}

public class AudioOutputMessage
{
    public AudioLevelValue? Dante { get; set; }
    public AudioLevelValue? Madi1 { get; set; }
    public AudioLevelValue? Madi2 { get; set; }
}

public class AudioLevelValue
{
    public double Peak { get; set; }
    public double Rms { get; set; }
}
