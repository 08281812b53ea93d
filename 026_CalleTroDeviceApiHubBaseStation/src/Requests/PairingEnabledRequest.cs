namespace CalleTro.DeviceApiHub.BaseStation.Requests;

/// <summary>
/// Represents the request to enable or disable the pairing mobile terminals to the base station.
/// </summary>
public class PairingEnabledRequest
{
    /// <inheritdoc cref="Entities.BaseStation.MobileTerminalPairingEnabled"/>
    public required bool PairingEnabled { get; set; }
}
