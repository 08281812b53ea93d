/*
 * Validates a new device name and holds it for JSON serialization as deviceName.
 */
using System.Text.Json.Serialization;
using CalleTro.DeviceApiHub.Contracts.Dtos;

namespace CalleTro.DeviceApiHub.Contracts.Models;

public partial class DeviceSiteUpdate
{
    public DeviceSiteUpdate(string name)
    {
        // Null and empty input get their own exception, separate from a pattern failure.
        if (string.IsNullOrEmpty(name))
        {
            throw new DeviceNameException();
        }

        if (!Pattern().IsMatch(name))
        {
            throw new InvalidDeviceNameException();
        }

        DeviceName = name;
    }

    [JsonPropertyName("deviceName")]
    public string DeviceName
    {
        get;
    }

    /// <summary>
    /// Allows 1 to 16 letters, digits, hyphens, underscores or spaces, with none of the last three
    /// at the start or end. For example, "Stage-Left" passes, while "-Stage" fails.
    /// </summary>
    [System.Text.RegularExpressions.GeneratedRegex("^(?!-|_| |(.+)(-|_| )$)[-_ A-Za-z0-9]{0,16}$")]
    private static partial System.Text.RegularExpressions.Regex Pattern();
}
