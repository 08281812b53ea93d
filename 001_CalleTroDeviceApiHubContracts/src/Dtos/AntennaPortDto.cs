/*
 * Property bag reporting an antenna port's state, type, identify flag, software update progress
 * and version. It also carries interference, error details, and temperature readings with their
 * high and critical thresholds and warning flags.
 */
using CalleTro.DeviceApiHub.Contracts.Enums;
using CalleTro.DeviceApiHub.Contracts.Models;

namespace CalleTro.DeviceApiHub.Contracts.Dtos;

public sealed class AntennaPortDto
{
    public int AntennaPortId { get; set; }
    public AntennaPortState State { get; set; }
    public AntennaType Type { get; set; }
    public bool IsIdentifying { get; set; }
    public int SwUpdateProgress { get; set; }
    /// <summary>
    /// Starts as an empty list, so a new port has no bindings rather than null.
    /// </summary>
    public List<AntennaPortBindingDto> Bindings { get; set; } = [];
    public string Version { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to AntennaPortInterference.Default, so the property is never null on a freshly
    /// created port.
    /// </summary>
    public AntennaPortInterference Interference { get; set; } = AntennaPortInterference.Default;
    public string ErrorStateDetails { get; set; } = string.Empty;
    public bool WarningHighTemperature { get; set; }
    public bool WarningPacketError { get; set; }
    public int Temperature { get; set; }
    public int TemperatureHigh { get; set; }
    public int TemperatureCritical { get; set; }
}
