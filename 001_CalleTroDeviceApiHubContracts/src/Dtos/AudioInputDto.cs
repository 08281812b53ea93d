/*
 * Audio input DTO that can copy its editable fields from another instance and renders itself as
 * JSON text.
 */
using System.Text.Json;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public class AudioInputDto
{
    public int Index { get; set; }
    public string Name { get; set; }
    public int IemAudioLink { get; set; }
    
    public string Source { get; set; }
    
    /// <summary>
    /// Index is not copied, so the input keeps its own position. A null update changes nothing.
    /// </summary>
    public void Update(AudioInputDto update)
    {
        if (update == null)
            return;

        Name = update.Name;
        IemAudioLink = update.IemAudioLink;
        Source = update.Source;
    }

    public override string ToString()
    {
        return JsonSerializer.Serialize(this);
    }
}
