/*
 * Carries one flag, sent as "enable", that turns device pairing on or off and cannot change after
 * construction.
 */
using System.Text.Json.Serialization;

namespace CalleTro.DeviceApiHub.Contracts.Models;

/// <summary>
/// Collection of data for updating pairing mode of device
/// </summary>
public sealed class PairingModeUpdate(bool pairingEnabled)
{
    [JsonPropertyName("enable")]
    public bool PairingEnabled { get; } = pairingEnabled;
}
