/*
 * Two messages about a base station's antenna ports: an immutable record that carries a full port
 * DTO, and a mutable class that reports one port's interference severity.
 */
using static CalleTro.DeviceApiHub.Contracts.Models.Interference;
using CalleTro.DeviceApiHub.Contracts.Dtos;
using CalleTro.DeviceApiHub.Contracts.Models;


namespace CalleTro.DeviceApiHub.Contracts.ResultEvents;

public record AntennaPortMessage(int BaseStationId, AntennaPortDto AntennaPort);

public class AntennaPortInterferenceMessage
{
    /// <summary>
    /// Sets all three properties, but the setters stay public, so any of them can be reassigned
    /// later.
    /// </summary>
    public AntennaPortInterferenceMessage(int baseStationId, AntennaPortIdentifier antennaPortId, Severity severity)
    {
        this.BaseStationId = baseStationId;
        this.AntennaPortId = antennaPortId;
        this.Severity = severity;
    }

    public int BaseStationId { get; set; }

    public AntennaPortIdentifier AntennaPortId { get; set; }

    public Severity Severity { get; set; }
}
