/*
 * Six AudioLevelSseMessage properties, each holding a Peak and an Rms array of doubles; nothing
 * here fixes the array lengths.
 */
namespace CalleTro.SSCv2Connector.Models;

public class AudioLevelData
{
    public AudioLevelSseMessage DanteIn { get; set; }
    public AudioLevelSseMessage DanteOut { get; set; }
    public AudioLevelSseMessage Madi1In { get; set; }
    public AudioLevelSseMessage Madi1Out { get; set; }
    public AudioLevelSseMessage Madi2In { get; set; }
    public AudioLevelSseMessage Madi2Out { get; set; }
}

public class AudioLevelSseMessage
{
    public double[] Peak { get; set; }
    public double[] Rms { get; set; }
}
