using System.Collections.Concurrent;
using CalleTro.DeviceApiHub.Application.Interfaces;
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Application.Services;

public class ConnectionLostChecker : IConnectionLostChecker
{
    private readonly ConcurrentDictionary<int, bool> _closedNotificationSent = new();
    
    /// <summary>
    /// Resets the state of connection loss notification sent for a specified base station.
    /// </summary>
    /// <param name="baseStationId">The ID of the base station.</param>
    public void ResetConnectionLostSent(int baseStationId)
    {
        _closedNotificationSent.AddOrUpdate(baseStationId, false, (_, _) => false);
    }
    
    /// <summary>
    /// Determines whether a connection loss notification has been sent for a specified base station.
    /// </summary>
    /// <param name="baseStationId">The ID of the base station.</param>
    /// <param name="powerSupply">The power supply state of the base station.</param>
    /// <returns>True if a connection loss notification has been sent, otherwise false.</returns>
    public bool IsConnectionLostSent(int baseStationId, PowerSupply powerSupply)
    {
        if (IsPsuLost(powerSupply) || !_closedNotificationSent.TryGetValue(baseStationId, out var isSent) || isSent)
        {
            return true;
        }

        return !_closedNotificationSent.TryUpdate(baseStationId, true, false);
    }
    
    /// <summary>
    /// Checks if the power supply is lost.
    /// </summary>
    /// <param name="powerSupply">The power supply state of the base station.</param>
    /// <returns>True if the power supply is lost, otherwise false.</returns>
    private static bool IsPsuLost(PowerSupply powerSupply) => (powerSupply.Psu1 == PowerSupplyState.NoInformation &&
                                                               powerSupply.Psu2 is PowerSupplyState.Disconnected or PowerSupplyState.NoInformation) 
                                                              || ( powerSupply.Psu2 == PowerSupplyState.NoInformation &&
                                                                   powerSupply.Psu1 is PowerSupplyState.Disconnected or PowerSupplyState.NoInformation);
}
