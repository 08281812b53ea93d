/*
 * Identifies a mobile terminal by a uid the JSON must contain.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.BaseStation.Requests;

public class MobileTerminalDapiRequest
{
    [JsonRequired]
    public int Uid { get; set; }
}
