/*
 * Carries the visual identification flag for a device, serialized as "visual".
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public sealed class DeviceIdentificationUpdate
{
    public DeviceIdentificationUpdate(bool identify)
    {
        Visual = identify;
    }

    [JsonPropertyName("visual")]
    public bool Visual
    {
        get;
    }
}
