/*
 * Request bodies for changing an audio link's mode by index and for creating a link for a mobile
 * terminal on an RF channel.
 */
using static CalleTro.DeviceApiHub.Contracts.Models.SSCv2AudioLinkMode;
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class UpdateAudioLinkRequest
{
    [JsonRequired]
    public int Index { get; set; }
    [JsonRequired]
    public AudioLinkMode Mode { get; set; }
}

public class CreateAudioLinkRequest
{
    [JsonRequired]
    public int MobileTerminalId { get; set; }
    [JsonRequired]
    public int RfChannel { get; set; }
    [JsonRequired]
    public int Mode { get; set; }
    public int? AudioIndex { get; set; }

    /// <summary>
    /// JsonRequired demands this property in the JSON, so the true default only applies to
    /// instances built in code.
    /// </summary>
    [JsonRequired]
    public bool IsIem { get; set; } = true;
}
