using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Application.Interfaces;

/// <summary>
/// Checks for connection lost with the device and sends notifications when needed.
/// </summary>
public interface IConnectionLostChecker
{
    /// <summary>
    /// Resets the connection lost check for the specified base station.
    /// </summary>
    /// <param name="baseStationId">The ID of the base station.</param>
    void ResetConnectionLostSent(int baseStationId);

    /// <summary>
    /// Checks if the connection lost notification has already been sent for the specified base station and power supply.
    /// </summary>
    /// <param name="baseStationId">The ID of the base station.</param>
    /// <param name="powerSupply">The power supply object.</param>
    /// <returns><c>true</c> if the notification has been sent; otherwise, <c>false</c>.</returns>
    bool IsConnectionLostSent(int baseStationId, PowerSupply powerSupply);
}
