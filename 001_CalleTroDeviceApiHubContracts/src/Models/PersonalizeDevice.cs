/*
 * Wraps the password sent to personalize a device, serialized as "password" and read-only once
 * constructed.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

/// <summary>
/// Collection of data for personalization of device
/// </summary>
/// <param name="password">Password for personalization of device</param>
public sealed class PersonalizeDevice(string password)
{
    [JsonPropertyName("password")]
    public string Password { get; } = password;
}
